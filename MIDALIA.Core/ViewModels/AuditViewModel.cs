/*
 * Lists the work area's audit templates and narrows them by a search text. The templates field
 * keeps everything last fetched, while AuditTemplates is the filtered copy the page binds to. Both
 * a refresh and each search-text change rebuild that copy through ApplyFilter, so the search still
 * applies after a refresh.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using MIDALIA.Core.ApiHandlers;
using MIDALIA.Core.Classes;
using MIDALIA.Core.Interfaces;
using MIDALIA.Core.Models.Audits;
using MIDALIA.Core.ViewModels.Audits;
using MIDALIA.Core.ViewModels.Base;
using Xamarin.Forms;

namespace MIDALIA.Core.ViewModels
{
    /// <summary>
    /// The audit templates of the work area, searched by name; a tap opens a template.
    /// </summary>
    public class AuditViewModel : BaseViewModel
    {
        private readonly ApiClient api;
        /// <summary>
        /// Every template last fetched for Settings.WorkAreaId, unfiltered; only RefreshAsync
        /// replaces it.
        /// </summary>
        private List<AuditTemplateModel> templates = new List<AuditTemplateModel>();
        private List<AuditTemplateModel> auditTemplates = new List<AuditTemplateModel>();
        /// <summary>
        /// Stored as typed so a refresh can filter again with it.
        /// </summary>
        private string searchText;

        public AuditViewModel(INavigationService navigationService, ApiClient api) : base(navigationService)
        {
            this.api = api;
            RefreshCommand = new Command(async () => await RefreshAsync());
            SearchTextChangedCommand = new Command<string>(text =>
            {
                searchText = text;
                ApplyFilter();
            });
            NavigateToTaskTemplatesCommand = new Command<AuditTemplateModel>(async template => await NavigationService.NavigateToAsync<AuditTaskTemplatesViewModel>(template.Id));
        }

        /// <summary>
        /// The templates whose name holds the search text.
        /// </summary>
        public List<AuditTemplateModel> AuditTemplates { get => auditTemplates; private set => SetProperty(ref auditTemplates, value); }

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
                // Each server template is mapped to an AuditTemplateModel keeping only id, name
                // and picture.
                templates = (await api.GetAuditTemplatesAsync(Settings.WorkAreaId))
                    .Select(t => new AuditTemplateModel { Id = t.Id, Name = t.Name, Picture = t.Picture })
                    .ToList();
                ApplyFilter();
            });
        }

        /// <summary>
        /// A search of " pump " is trimmed to "pump" and matches "Water Pump Check" regardless of
        /// case; a null, empty or blank search keeps every template.
        /// </summary>
        private void ApplyFilter() =>
            AuditTemplates = templates.Where(t => string.IsNullOrWhiteSpace(searchText) || t.Name.Contains(searchText.Trim(), StringComparison.OrdinalIgnoreCase)).ToList();
    }
}
