/*
 * Loads the work area's report dashboard. It holds a ReportOverview whose totals feed four derived
 * figures, and a two-level tree of areas with their checklist templates. Tapping a tree node opens
 * ChecklistReportViewModel for that node, and the action summary opens ActionReportViewModel. Init
 * fetches the overview, then the area list, then each area's templates one request after another.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Input;
using MIDALIA.Api.Models.Reporting;
using MIDALIA.Core.ApiHandlers;
using MIDALIA.Core.Classes;
using MIDALIA.Core.Interfaces;
using MIDALIA.Core.Models.Reports;
using MIDALIA.Core.ViewModels.Actions;
using MIDALIA.Core.ViewModels.Base;
using ItemTappedEventArgs = Syncfusion.XForms.TreeView.ItemTappedEventArgs;
using Xamarin.Forms;

namespace MIDALIA.Core.ViewModels.Reports
{
    /// <summary>
    /// The report dashboard of the work area: its tasks, checklists and actions of the last 30
    /// days, and the tree of areas and their checklist templates whose nodes open their reports; the
    /// actions open the action report.
    /// </summary>
    public class ReportPageViewModel : BaseViewModel
    {
        private readonly ApiClient api;
        /// <summary>
        /// Starts as an empty overview, so the derived figures can be computed before Init has
        /// loaded anything.
        /// </summary>
        private ReportOverview overview = new ReportOverview();
        private List<ReportTreeItem> areas;

        public ReportPageViewModel(INavigationService navigationService, ApiClient api) : base(navigationService)
        {
            this.api = api;
            // Passes the tapped node's Content, which ChecklistReportViewModel.Init casts to
            // ReportTreeItem.
            NodeTappedCommand = new Command<ItemTappedEventArgs>(async e => await NavigationService.NavigateToAsync<ChecklistReportViewModel>(e.Node.Content));
            NavigateToActionReportCommand = new Command(async () => await NavigationService.NavigateToAsync<ActionReportViewModel>());
        }

        public ReportOverview Overview
        {
            get => overview;
            private set
            {
                // The four figures below are computed from Overview and have no setters, so their
                // changes are raised here; any new figure based on Overview has to be added to
                // this list.
                SetProperty(ref overview, value);
                OnPropertyChanged(nameof(Tasks30DayTotal));
                OnPropertyChanged(nameof(TasksOkPercentage));
                OnPropertyChanged(nameof(ChecklistItemsOkPercentage));
                OnPropertyChanged(nameof(ActionsResolvedPercentage));
            }
        }

        /// <summary>
        /// Counts every task status of the period, including those still to do.
        /// </summary>
        public int Tasks30DayTotal => Overview.TasksOk + Overview.TasksNotOk + Overview.TasksSkipped + Overview.TasksTodo;

        public int TasksOkPercentage => ReportItemModel.Percentage(Overview.TasksOk, Tasks30DayTotal);

        /// <summary>
        /// Only Ok and NotOk items count here; skipped checklist items do not enter the total.
        /// </summary>
        public int ChecklistItemsOkPercentage => ReportItemModel.Percentage(Overview.ChecklistItemsOk, Overview.ChecklistItemsOk + Overview.ChecklistItemsNotOk);

        public int ActionsResolvedPercentage => ReportItemModel.Percentage(Overview.ActionsResolved, Overview.ActionsResolved + Overview.ActionsOpen);

        public List<ReportTreeItem> Areas { get => areas; private set => SetProperty(ref areas, value); }

        public ICommand NodeTappedCommand { get; }

        public ICommand NavigateToActionReportCommand { get; }

        public override async Task Init(object parameter = null)
        {
            Title = Settings.WorkAreaName;
            try
            {
                Overview = await api.GetReportOverviewAsync(Settings.WorkAreaId);
                var areas = new List<ReportTreeItem>();
                // Each area costs one more request for its templates, made in sequence. Area nodes
                // carry no TemplateId; template nodes carry both ids.
                foreach (var area in await api.GetWorkAreasAsync())
                    areas.Add(new ReportTreeItem
                    {
                        Name = area.Name,
                        AreaId = area.Id,
                        Items = (await api.GetChecklistTemplatesAsync(area.Id)).Select(t => new ReportTreeItem { Name = t.Name, AreaId = area.Id, TemplateId = t.Id }).ToList()
                    });
                // The tree is assigned only once it is complete. If any request throws, Areas
                // keeps its previous value even though Overview may already have been replaced.
                Areas = areas;
            }
            catch (HttpRequestException)
            {
                await DisplayMessageAsync("BASE_TEXT_CONNECTION_ERROR");
            }
            await base.Init(parameter);
        }
    }
}
