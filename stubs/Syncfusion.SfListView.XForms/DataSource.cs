// Stand-in for Syncfusion's DataSource (Syncfusion.DataSource): the filtered, sorted view of a source
// collection that SfListView shows, with only the members this app uses.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;

namespace Syncfusion.DataSource
{
    public class DataSource : INotifyCollectionChanged
    {
        IEnumerable source;

        public DataSource()
        {
            SortDescriptors.CollectionChanged += (s, e) => Refresh();
        }

        /// <summary>
        /// Raised with Reset each time DisplayItems is rebuilt.
        /// </summary>
        public event NotifyCollectionChangedEventHandler CollectionChanged;

        /// <summary>
        /// The items before filtering and sorting; a change of a collection that notifies refreshes
        /// DisplayItems.
        /// </summary>
        public IEnumerable Source
        {
            get => source;
            set
            {
                if (source is INotifyCollectionChanged oldSource)
                {
                    oldSource.CollectionChanged -= OnSourceChanged;
                }
                source = value;
                if (source is INotifyCollectionChanged newSource)
                {
                    newSource.CollectionChanged += OnSourceChanged;
                }
                Refresh();
            }
        }

        /// <summary>
        /// Keeps the items it accepts; applied by Refresh.
        /// </summary>
        public Predicate<object> Filter { get; set; }

        public ObservableCollection<SortDescriptor> SortDescriptors { get; } = new ObservableCollection<SortDescriptor>();

        public IReadOnlyList<object> DisplayItems { get; private set; } = new List<object>();

        /// <summary>
        /// Rebuilds DisplayItems from Source, Filter and SortDescriptors.
        /// </summary>
        public virtual void Refresh()
        {
            var items = source?.Cast<object>() ?? Enumerable.Empty<object>();
            if (Filter != null)
            {
                items = items.Where(item => Filter(item));
            }
            IOrderedEnumerable<object> sorted = null;
            foreach (var descriptor in SortDescriptors)
            {
                Func<object, object> key = item => item?.GetType().GetProperty(descriptor.PropertyName)?.GetValue(item);
                var descending = descriptor.Direction == ListSortDirection.Descending;
                sorted = sorted == null
                    ? (descending ? items.OrderByDescending(key) : items.OrderBy(key))
                    : (descending ? sorted.ThenByDescending(key) : sorted.ThenBy(key));
            }
            DisplayItems = (sorted ?? items).ToList();
            CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        void OnSourceChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            Refresh();
        }
    }

    public class SortDescriptor
    {
        public string PropertyName { get; set; }

        public ListSortDirection Direction { get; set; }
    }
}

namespace Syncfusion.DataSource.Extensions
{
    /// <summary>
    /// Placeholder: the app only imports this namespace.
    /// </summary>
    public static class DataSourceExtensionsPlaceholder
    {
    }
}

namespace Syncfusion.Data
{
    /// <summary>
    /// Placeholder: the app only imports this namespace.
    /// </summary>
    public static class DataPlaceholder
    {
    }
}
