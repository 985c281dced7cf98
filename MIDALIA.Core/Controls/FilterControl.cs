using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using MIDALIA.Core.Interfaces.Utils;
using MIDALIA.Core.Models;
using MIDALIA.Core.Models.Actions;

namespace MIDALIA.Core.Controls
{
    /// <summary>
    /// The filter of a list page: narrows its items by the selected dropdown or tab filter, by the
    /// search text and by one status, and counts the items of each status among those the
    /// dropdown and search leave. Tapping the filtered status again shows all statuses.
    /// </summary>
    public class FilterControl<TStatus, TItem> : INotifyPropertyChanged, IStatus<TStatus> where TStatus : struct
    {
        private readonly Func<TItem, TStatus> statusOf;
        private readonly Func<TItem, string> textOf;
        private readonly Func<TItem, FilterModel, bool> inFilter;
        private readonly List<StatusModel<TStatus>> statuses;
        private List<TItem> items = new List<TItem>();
        private List<TItem> filteredList = new List<TItem>();
        private List<FilterModel> filterCollection;
        private FilterModel selectedFilter;
        private string searchText;

        /// <param name="statusOf">the status of an item</param>
        /// <param name="textOf">the text that the search looks in</param>
        /// <param name="statuses">the statuses the list filters by, with their colour keys</param>
        /// <param name="inFilter">whether an item belongs to a dropdown filter; null: all do</param>
        public FilterControl(Func<TItem, TStatus> statusOf, Func<TItem, string> textOf, IEnumerable<StatusModel<TStatus>> statuses, Func<TItem, FilterModel, bool> inFilter = null)
        {
            this.statusOf = statusOf;
            this.textOf = textOf;
            this.inFilter = inFilter;
            this.statuses = statuses.ToList();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public IStatus<TStatus> TaskStatusList => this;

        /// <summary>
        /// The status the list shows, or null for all.
        /// </summary>
        public TStatus? StatusFilter { get; private set; }

        public List<FilterModel> FilterCollection
        {
            get => filterCollection;
            set
            {
                filterCollection = value;
                OnPropertyChanged();
                SelectedFilter = value?.FirstOrDefault();
            }
        }

        public FilterModel SelectedFilter
        {
            get => selectedFilter;
            set
            {
                if (selectedFilter == value)
                    return;
                selectedFilter = value;
                OnPropertyChanged();
                Apply();
            }
        }

        public string SearchText
        {
            get => searchText;
            set
            {
                if (searchText == value)
                    return;
                searchText = value;
                OnPropertyChanged();
                Apply();
            }
        }

        public IEnumerable<TItem> FilteredList => filteredList;

        public CustomDataSource ListSource { get; } = new CustomDataSource();

        public bool HasItems => filteredList.Count > 0;

        public int ItemsCount => filteredList.Count;

        public List<StatusModel<TStatus>> GetStatuses() => statuses;

        /// <summary>
        /// Puts the list's items in, keeping the filters, search and status chosen.
        /// </summary>
        public void SetItems(IEnumerable<TItem> newItems)
        {
            items = newItems?.ToList() ?? new List<TItem>();
            Apply();
        }

        /// <summary>
        /// Shows only the items of the status; the status already shown shows all again.
        /// </summary>
        public void FilterByStatus(TStatus status)
        {
            StatusFilter = StatusFilter.HasValue && EqualityComparer<TStatus>.Default.Equals(StatusFilter.Value, status) ? null : status;
            Apply();
        }

        private void Apply()
        {
            var narrowed = items
                .Where(item => SelectedFilter == null || inFilter == null || inFilter(item, SelectedFilter))
                .Where(item => string.IsNullOrWhiteSpace(SearchText) || (textOf(item) ?? string.Empty).Contains(SearchText.Trim(), StringComparison.OrdinalIgnoreCase))
                .ToList();
            foreach (var status in statuses)
                status.Count = narrowed.Count(item => EqualityComparer<TStatus>.Default.Equals(statusOf(item), status.Status));
            filteredList = narrowed.Where(item => !StatusFilter.HasValue || EqualityComparer<TStatus>.Default.Equals(statusOf(item), StatusFilter.Value)).ToList();
            OnPropertyChanged(nameof(FilteredList));
            OnPropertyChanged(nameof(HasItems));
            OnPropertyChanged(nameof(ItemsCount));
        }

        private void OnPropertyChanged([CallerMemberName] string name = null) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
    }
}
