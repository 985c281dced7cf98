/*
 * Swaps the list view's data source for a CustomDataSource over the same items. It records the
 * scroll offset when a filter starts changing, and scrolls back to that offset once the filter has
 * changed if the change asked to preserve scroll. Both handlers share lastScrollY and
 * preserveScroll, so FilterChanging must fire before FilterChanged.
 */
using System.Collections.Specialized;
using Syncfusion.ListView.XForms;
using Syncfusion.ListView.XForms.Control.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace MIDALIA.Forms.Behaviors
{
    /// <summary>
    /// Respectively changes the DataSource to a CustomDataSource and observes the FilterChanging- and FilterChanged-Events in order to preserve the current scroll position.
    /// </summary>
    [Preserve(AllMembers=true)]
    public class KeepScrollPositionAfterFilterRefreshBehavior : BehaviorBase<SfListView>
    {
        private ExtendedScrollView scrollView;
        private double lastScrollY;
        private bool preserveScroll;
        private Core.Models.CustomDataSource dataSource;

        protected override void OnAttachedTo(SfListView bindable)
        {
            base.OnAttachedTo(bindable);
            // Keeps the existing Source, or null if no data source was set, so the items shown
            // stay the same.
            dataSource = new Core.Models.CustomDataSource { Source = AssociatedObject.DataSource?.Source };
            AssociatedObject.DataSource = dataSource;
            this.scrollView = SfListViewHelper.GetScrollView(this.AssociatedObject);
            dataSource.FilterChanging += NewDataSource_FilterChanging;
            dataSource.FilterChanged += NewDataSource_FilterChanged;
        }


        private void NewDataSource_FilterChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // The flag comes from the latest FilterChanging event; when it is false, the list
            // stays where the refresh left it.
            if(preserveScroll)
                AssociatedObject.ScrollTo(lastScrollY, true);
        }

        private void NewDataSource_FilterChanging(object sender, Core.Models.FilterChangingEventAgrs e)
        {
            // Read before filtering, since the offset afterward would reflect the new set of
            // items.
            this.lastScrollY = scrollView.ScrollY;
            preserveScroll = e.PreserveScroll;
        }

        protected override void OnDetachingFrom(SfListView bindable)
        {
            dataSource.FilterChanging -= NewDataSource_FilterChanging;
            dataSource.FilterChanged -= NewDataSource_FilterChanged;
            base.OnDetachingFrom(bindable);
        }
    }
}
