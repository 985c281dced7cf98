using System.Collections;
using System.Collections.Specialized;
using Syncfusion.DataSource;

namespace MIDALIA.Core.Models
{
    /// <summary>
    /// A DataSource that tells before and after each refresh of its shown items, so a list can keep
    /// its scroll position. A refresh of the same Source (filter, sort or a change of the items)
    /// asks to keep it; a new Source starts at the top.
    /// </summary>
    public class CustomDataSource : DataSource
    {
        private IEnumerable refreshedSource;

        public event System.EventHandler<FilterChangingEventAgrs> FilterChanging;

        public event NotifyCollectionChangedEventHandler FilterChanged;

        public override void Refresh()
        {
            FilterChanging?.Invoke(this, new FilterChangingEventAgrs { PreserveScroll = refreshedSource != null && refreshedSource == Source });
            refreshedSource = Source;
            base.Refresh();
            FilterChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }
    }
}
