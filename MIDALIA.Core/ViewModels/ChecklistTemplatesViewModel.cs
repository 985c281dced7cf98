/*
 * Loads the work area's checklist templates from the server on Init and on refresh, and filters
 * them by a search text. Every reload or search applies one predicate both to the list's
 * DataSource and to HasItems, so the empty state follows the filter. Tapping a template opens its
 * incomplete checklists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using MIDALIA.Core.ApiHandlers;
using MIDALIA.Core.Classes;
using MIDALIA.Core.Extensions;
using MIDALIA.Core.Interfaces;
using MIDALIA.Core.Models;
using MIDALIA.Core.Models.Checklists;
using MIDALIA.Core.ViewModels.Base;
using MIDALIA.Core.ViewModels.Checklists;
using Syncfusion.DataSource;
using Xamarin.Forms;

namespace MIDALIA.Core.ViewModels
{
    /// <summary>
    /// The checklist templates of the work area, searched by name; a tap opens a template.
    /// </summary>
    public class ChecklistTemplatesViewModel : BaseViewModel
    {
        private readonly ApiClient api;
        private List<ChecklistTemplateModel> checklistTemplates = new List<ChecklistTemplateModel>();
        /// <summary>
        /// Used until the view hands in its own source through the DataSource setter.
        /// </summary>
        private DataSource dataSource = new CustomDataSource();
        private bool isSearchBarVisible;
        private string searchText;
        private bool hasItems;

        public ChecklistTemplatesViewModel(INavigationService navigationService, ApiClient api) : base(navigationService)
        {
            this.api = api;
            Title = "CHECKLISTS_SCREEN_TITLE".GetValueFromDictionary();
            RefreshCommand = new Command(async () => await RefreshAsync());
            SearchTextChangedCommand = new Command<string>(Search);
            NavigateToTaskTemplatesCommand = new Command<ChecklistTemplateModel>(async template => await NavigationService.NavigateToAsync<IncompleteChecklistsViewModel>(template));
        }

        public List<ChecklistTemplateModel> ChecklistTemplates { get => checklistTemplates; set => SetProperty(ref checklistTemplates, value); }

        /// <summary>
        /// The list's data source: the tablet list hands its own in, the phone list takes this one.
        /// </summary>
        public DataSource DataSource
        {
            get => dataSource;
            set
            {
                // The filter is set on whatever source arrives, even when it is the same one.
                SetProperty(ref dataSource, value);
                ApplyFilter();
            }
        }

        public bool IsSearchBarVisible { get => isSearchBarVisible; set => SetProperty(ref isSearchBarVisible, value); }

        public string SearchText { get => searchText; set => SetProperty(ref searchText, value); }

        public bool HasItems { get => hasItems; private set => SetProperty(ref hasItems, value); }

        /// <summary>
        /// No page of the app lists completed checklists, so the tablet's Completed button stays hidden.
        /// </summary>
        public bool HasCompletedChecklists => false;

        public ICommand NavigateToCompletedChecklistsCommand { get; }

        public ICommand RefreshCommand { get; }

        public ICommand SearchTextChangedCommand { get; }

        public ICommand NavigateToTaskTemplatesCommand { get; }

        public override async Task Init(object parameter = null)
        {
            await RefreshAsync();
            await base.Init(parameter);
        }

        private async Task RefreshAsync()
        {
            await LoadFromServerAsync(async () =>
            {
                // Keeps only each template's id, name and picture; on a connection error
                // LoadFromServerAsync shows the message and the previous list stays.
                ChecklistTemplates = (await api.GetChecklistTemplatesAsync(Settings.WorkAreaId))
                    .Select(t => new ChecklistTemplateModel { Id = t.Id, Name = t.Name, Picture = t.Picture })
                    .ToList();
                // Re-applies the current search, so a refresh keeps the list filtered.
                ApplyFilter();
            });
        }

        private void Search(string text)
        {
            // Stored first because Matches reads SearchText.
            SearchText = text;
            ApplyFilter();
        }

        /// <summary>
        /// Blank text matches every template; otherwise the trimmed text must occur in the name,
        /// ignoring case, so " pump " matches "Daily Pump check".
        /// </summary>
        private bool Matches(object item) =>
            string.IsNullOrWhiteSpace(SearchText) || ((ChecklistTemplateModel)item).Name.Contains(SearchText.Trim(), StringComparison.OrdinalIgnoreCase);

        private void ApplyFilter()
        {
            // A null source is skipped, but HasItems is still computed.
            if (DataSource != null)
            {
                DataSource.Filter = Matches;
                DataSource.Refresh();
            }
            // Computed from ChecklistTemplates rather than from the source, so it stays correct
            // whichever source is bound; it turns false when no template matches the search.
            HasItems = ChecklistTemplates.Any(Matches);
        }
    }
}
