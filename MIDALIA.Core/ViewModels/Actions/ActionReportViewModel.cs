/*
 * Builds the work area's action report from counts computed by the server. Rows asks the API for
 * counts between two dates, grouped by "day", "week", "month", "creator" or "status", and turns
 * them into ReportItemModel rows; Chart turns rows into bars of done and to-do counts. The period
 * list follows SelectedReportType and is reloaded when it changes. The five chart loaders and the
 * two count getters are public, so the view decides when they run. Every server call goes through
 * Load, which turns a connection error into a message and a null result.
 */
using System;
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
using MIDALIA.Core.ViewModels.Base;
using Xamarin.Forms;

namespace MIDALIA.Core.ViewModels.Actions
{
    /// <summary>
    /// The action report of the work area: its actions by status, the actions started and
    /// completed in each part of the picked period, and five charts (this week by day, the picked
    /// month by week, this year by month, by creator, by status); a bar or row opens its actions.
    /// </summary>
    public class ActionReportViewModel : BaseViewModel, IDisposable
    {
        private readonly ApiClient api;
        /// <summary>
        /// Holds a ReportType name, starting with ThisWeek; LoadActionsPerPeriodAsync parses it.
        /// </summary>
        private string selectedReportType = nameof(ReportType.ThisWeek);
        private List<ReportItemModel> actionsPerPeriod;
        private List<ReportItemModel> perCreator;
        private List<ReportItemModel> perStatus;
        /// <summary>
        /// Bar data for the five charts; Dispose sets them all to null.
        /// </summary>
        private List<ReportsCount> type1Chart, type2Chart, type3Chart, type4Chart, type5Chart;

        public ActionReportViewModel(INavigationService navigationService, ApiClient api) : base(navigationService)
        {
            this.api = api;
            NavigateToActionsCommand = new Command<object>(async args =>
            {
                // The argument is either a list tap event whose ItemData property is read by
                // reflection, or the row itself; anything that does not end in a ReportItemModel
                // is ignored.
                if ((args?.GetType().GetProperty("ItemData")?.GetValue(args) ?? args) is ReportItemModel item)
                    await NavigationService.NavigateToAsync<ActionReportActionsViewModel>(item);
            });
        }

        /// <summary>
        /// The name of the ReportType of the started and completed actions, as the picker shows
        /// it; picking another loads them again.
        /// </summary>
        public string SelectedReportType
        {
            get => selectedReportType;
            set
            {
                // Reloads only when SetProperty reports a real change. The reload is not awaited,
                // so the setter returns before the new rows arrive.
                if (SetProperty(ref selectedReportType, value))
                    _ = LoadActionsPerPeriodAsync();
            }
        }

        public List<ReportItemModel> ActionsPerPeriod { get => actionsPerPeriod; private set => SetProperty(ref actionsPerPeriod, value); }

        public List<ReportItemModel> PerCreator { get => perCreator; private set => SetProperty(ref perCreator, value); }

        public List<ReportItemModel> PerStatus { get => perStatus; private set => SetProperty(ref perStatus, value); }

        public List<ReportsCount> Type1Chart { get => type1Chart; private set => SetProperty(ref type1Chart, value); }

        public List<ReportsCount> Type2Chart { get => type2Chart; private set => SetProperty(ref type2Chart, value); }

        public List<ReportsCount> Type3Chart { get => type3Chart; private set => SetProperty(ref type3Chart, value); }

        public List<ReportsCount> Type4Chart { get => type4Chart; private set => SetProperty(ref type4Chart, value); }

        public List<ReportsCount> Type5Chart { get => type5Chart; private set => SetProperty(ref type5Chart, value); }

        public ICommand NavigateToActionsCommand { get; }

        public override async Task Init(object parameter = null)
        {
            Title = Settings.WorkAreaName;
            await LoadActionsPerPeriodAsync();
            await base.Init(parameter);
        }

        /// <summary>
        /// Either getter can return null, since Load gives null on a connection error.
        /// </summary>
        public Task<ReportingGridCount> GetNumberColumnDivider() => Load(() => api.GetActionStatusCountsAsync(Settings.WorkAreaId));

        public Task<ReportingNumberCounts> GetNumberCounts() => Load(() => api.GetActionNumberCountsAsync(Settings.WorkAreaId));

        public async Task LoadDataForType1Charts()
        {
            // DayOfWeek counts Sunday as 0, so (day + 6) % 7 is the number of days since Monday:
            // Wednesday (3) gives 2, and Sunday (0) gives 6, back to the Monday before.
            var monday = DateTime.Today.AddDays(-(((int)DateTime.Today.DayOfWeek + 6) % 7));
            // Monday through Sunday of the current week, one bar per day.
            Type1Chart = Chart(await Rows(monday, monday.AddDays(6), "day"));
        }

        public Task LoadDataForType2Charts() => LoadDataForType2Charts(DateTime.Today);

        /// <summary>
        /// The month of the date, by week.
        /// </summary>
        public async Task LoadDataForType2Charts(DateTime date)
        {
            var first = new DateTime(date.Year, date.Month, 1);
            // first.AddMonths(1).AddDays(-1) is the month's last day, so a 30-day month runs from
            // the 1st to the 30th.
            Type2Chart = Chart(await Rows(first, first.AddMonths(1).AddDays(-1), "week"));
        }

        public async Task LoadDataForType3Charts() =>
            Type3Chart = Chart(await Rows(new DateTime(DateTime.Today.Year, 1, 1), new DateTime(DateTime.Today.Year, 12, 31), "month"));

        /// <summary>
        /// MinValue to MaxValue spans every date. The same rows also fill PerCreator, so the list
        /// and the chart share one fetch.
        /// </summary>
        public async Task LoadDataForType4Charts() => Type4Chart = Chart(PerCreator = await Rows(DateTime.MinValue, DateTime.MaxValue, "creator"));

        public async Task LoadDataForType5Charts() => Type5Chart = Chart(PerStatus = await Rows(DateTime.MinValue, DateTime.MaxValue, "status"));

        /// <summary>
        /// The page is gone: its charts are let go.
        /// </summary>
        public void Dispose() => Type1Chart = Type2Chart = Type3Chart = Type4Chart = Type5Chart = null;

        private async Task LoadActionsPerPeriodAsync()
        {
            var today = DateTime.Today;
            // A name that fails to parse leaves reportType at default(ReportType), which then goes
            // through the switch like any other value.
            Enum.TryParse(SelectedReportType, out ReportType reportType);
            // ThisWeek runs Monday to Sunday with the same offset (Wednesday gives -2 and +4
            // days), ThisMonth runs by week from the 1st to the last day, and every other value
            // covers the calendar year by month.
            ActionsPerPeriod = reportType switch
            {
                ReportType.ThisWeek => await Rows(today.AddDays(-(((int)today.DayOfWeek + 6) % 7)), today.AddDays(6 - ((int)today.DayOfWeek + 6) % 7), "day"),
                ReportType.ThisMonth => await Rows(new DateTime(today.Year, today.Month, 1), new DateTime(today.Year, today.Month, 1).AddMonths(1).AddDays(-1), "week"),
                _ => await Rows(new DateTime(today.Year, 1, 1), new DateTime(today.Year, 12, 31), "month")
            };
        }

        /// <summary>
        /// The server's bars as report rows, each as long as its share of the longest.
        /// </summary>
        private async Task<List<ReportItemModel>> Rows(DateTime from, DateTime to, string groupBy)
        {
            // A failed fetch gives null, which becomes an empty list, so the caller gets no rows
            // instead of an exception.
            var counts = await Load(() => api.GetActionReportAsync(Settings.WorkAreaId, from, to, groupBy)) ?? new List<ActionReportCount>();
            // DefaultIfEmpty makes Max return 0 when there are no counts instead of throwing. The
            // largest total is the reference against which each row's total is passed to
            // Percentage.
            var most = counts.Select(c => c.Resolved + c.Unresolved).DefaultIfEmpty().Max();
            return counts.Select(c => new ReportItemModel
            {
                Name = c.Name,
                Subscript = c.Name,
                CountNr = c.Resolved + c.Unresolved,
                CountNrResolved = c.Resolved,
                CountNrUnresolved = c.Unresolved,
                PercentageRelative = ReportItemModel.Percentage(c.Resolved + c.Unresolved, most),
                ActionIds = c.ActionIds
            }).ToList();
        }

        /// <summary>
        /// Resolved counts become the done part of a bar and unresolved counts the to-do part.
        /// </summary>
        private static List<ReportsCount> Chart(List<ReportItemModel> rows) =>
            rows.Select(r => new ReportsCount { Subscript = r.Subscript, NrDone = r.CountNrResolved, NrTodo = r.CountNrUnresolved }).ToList();

        /// <summary>
        /// Only HttpRequestException is turned into a message and null; any other exception reaches
        /// the caller.
        /// </summary>
        private static async Task<T> Load<T>(Func<Task<T>> load) where T : class
        {
            try
            {
                return await load();
            }
            catch (HttpRequestException)
            {
                await DisplayMessageAsync("BASE_TEXT_CONNECTION_ERROR");
                return null;
            }
        }
    }
}
