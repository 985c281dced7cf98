/*
 * Loads seven period reports of the work area's tasks in parallel, reduces each to four status
 * counts, and exposes the lists for status bars. Init does the first load, and OnAppearing reloads
 * once the model is initialized; a loading flag drops a refresh that starts while one runs. Each
 * of the four current-period lists drives a visibility flag and a row height that are computed on
 * read, so their setters raise those notices too. The commands open a task list for a period or an
 * interval, or the list of all tasks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Input;
using MIDALIA.Api.Models.Enumerations;
using MIDALIA.Api.Models.Tasks;
using MIDALIA.Core.ApiHandlers;
using MIDALIA.Core.Classes;
using MIDALIA.Core.Enumerations;
using MIDALIA.Core.Interfaces;
using MIDALIA.Core.Models.Tasks;
using MIDALIA.Core.ViewModels.Base;
using Xamarin.Forms;

namespace MIDALIA.Core.ViewModels
{
    /// <summary>
    /// The task overview: the area's tasks of the shift, today, the week and overdue, and of the
    /// previous shift, yesterday and last week, counted by status.
    /// </summary>
    public class TaskViewModel : BaseViewModel
    {
        private readonly ApiClient api;
        /// <summary>
        /// Once loaded, each list holds four items in the order Completed, Failed, Skipped,
        /// NotStarted; each is null until the first successful refresh.
        /// </summary>
        private List<TaskOverviewReportItemModel> reportItemsShift;
        private List<TaskOverviewReportItemModel> reportItemsToday;
        private List<TaskOverviewReportItemModel> reportItemsWeek;
        private List<TaskOverviewReportItemModel> reportItemsOverDue;
        private List<TaskOverviewReportItemModel> reportItemsPreviousShift;
        private List<TaskOverviewReportItemModel> reportItemsYesterday;
        private List<TaskOverviewReportItemModel> reportItemsPreviousWeek;
        /// <summary>
        /// True for the length of one RefreshAsync, so a second call made meanwhile returns at once
        /// instead of starting seven more requests.
        /// </summary>
        private bool loading;

        public TaskViewModel(INavigationService navigationService, ApiClient api) : base(navigationService)
        {
            this.api = api;
            RefreshCommand = new Command(async () => await RefreshAsync());
            // Both this command and NavigateToCompletedTaskCommand open TaskListViewModel, one
            // with a TaskPeriod parameter and one with an AggregationTimeInterval, so that page's
            // Init receives either type.
            NavigateToTaskBarCommand = new Command<TaskPeriod>(async period => await NavigationService.NavigateToAsync<TaskListViewModel>(period));
            NavigateToAllTasksCommand = new Command(async () => await NavigationService.NavigateToAsync<AllTasks.AllTasksViewModel>());
            NavigateToCompletedTaskCommand = new Command<AggregationTimeInterval>(async interval => await NavigationService.NavigateToAsync<TaskListViewModel>(interval));
        }

        public ICommand RefreshCommand { get; }

        public ICommand NavigateToTaskBarCommand { get; }

        public ICommand NavigateToCompletedTaskCommand { get; }

        public ICommand NavigateToAllTasksCommand { get; }

        public List<TaskOverviewReportItemModel> ReportItemsShift
        {
            get => reportItemsShift;
            // The bar properties have no fields of their own, so the view sees their new values
            // only through these extra notices, which are raised whether or not the list changed.
            set { SetProperty(ref reportItemsShift, value); OnPropertyChanged(nameof(ShiftBarIsVisible)); OnPropertyChanged(nameof(ShiftBarGridLength)); }
        }

        public List<TaskOverviewReportItemModel> ReportItemsToday
        {
            get => reportItemsToday;
            set { SetProperty(ref reportItemsToday, value); OnPropertyChanged(nameof(TodayBarIsVisible)); OnPropertyChanged(nameof(TodayBarGridLength)); }
        }

        public List<TaskOverviewReportItemModel> ReportItemsWeek
        {
            get => reportItemsWeek;
            set { SetProperty(ref reportItemsWeek, value); OnPropertyChanged(nameof(WeekBarIsVisible)); OnPropertyChanged(nameof(WeekBarGridLength)); }
        }

        public List<TaskOverviewReportItemModel> ReportItemsOverDue
        {
            get => reportItemsOverDue;
            set { SetProperty(ref reportItemsOverDue, value); OnPropertyChanged(nameof(OverdueBarIsVisible)); OnPropertyChanged(nameof(OverdueBarGridLength)); }
        }

        /// <summary>
        /// The previous periods have no bar or row properties, so only their own notice is raised.
        /// </summary>
        public List<TaskOverviewReportItemModel> ReportItemsPreviousShift { get => reportItemsPreviousShift; set => SetProperty(ref reportItemsPreviousShift, value); }

        public List<TaskOverviewReportItemModel> ReportItemsYesterday { get => reportItemsYesterday; set => SetProperty(ref reportItemsYesterday, value); }

        public List<TaskOverviewReportItemModel> ReportItemsPreviousWeek { get => reportItemsPreviousWeek; set => SetProperty(ref reportItemsPreviousWeek, value); }

        /// <summary>
        /// A bar shows when its period has tasks; a hidden bar's row takes no height.
        /// </summary>
        public bool ShiftBarIsVisible => HasTasks(ReportItemsShift);

        public bool TodayBarIsVisible => HasTasks(ReportItemsToday);

        public bool WeekBarIsVisible => HasTasks(ReportItemsWeek);

        public bool OverdueBarIsVisible => HasTasks(ReportItemsOverDue);

        public GridLength ShiftBarGridLength => RowHeight(ShiftBarIsVisible);

        public GridLength TodayBarGridLength => RowHeight(TodayBarIsVisible);

        public GridLength WeekBarGridLength => RowHeight(WeekBarIsVisible);

        public GridLength OverdueBarGridLength => RowHeight(OverdueBarIsVisible);

        /// <summary>
        /// Read from the application resources each time it is asked for, so the "GreenColor" key
        /// must exist there when the view binds it.
        /// </summary>
        public Color OverdueEmptyColor => (Color)Application.Current.Resources["GreenColor"];

        public override async Task Init(object parameter = null)
        {
            // The data is loaded before base.Init runs, so the first display already has counts or
            // the connection message has shown.
            await RefreshAsync();
            await base.Init(parameter);
        }

        public override async void OnAppearing(object sender, EventArgs e)
        {
            // Until initialization, appearing does nothing and Init does the first load itself.
            if (IsInitialized)
                await RefreshAsync();
        }

        private async Task RefreshAsync()
        {
            // The flag is cleared in the finally block, so a failed load does not block later
            // refreshes.
            if (loading)
                return;
            loading = true;
            IsRefreshing = true;
            try
            {
                // Task.WhenAll keeps the order of the array, so counts[i] belongs to the i-th
                // period name whichever response comes first. If any request throws, no list below
                // is assigned and all seven keep their previous values.
                var counts = await Task.WhenAll(new[] { "shift", "today", "week", "overdue", "previousshift", "yesterday", "previousweek" }
                    .Select(async period => await api.GetTasksAsync(Settings.WorkAreaId, period)));
                ReportItemsShift = Count(counts[0]);
                ReportItemsToday = Count(counts[1]);
                ReportItemsWeek = Count(counts[2]);
                ReportItemsOverDue = Count(counts[3]);
                ReportItemsPreviousShift = Count(counts[4]);
                ReportItemsYesterday = Count(counts[5]);
                ReportItemsPreviousWeek = Count(counts[6]);
            }
            catch (HttpRequestException)
            {
                // Only HttpRequestException is caught here; any other exception leaves the method
                // after the finally block has reset both flags.
                await DisplayMessageAsync("BASE_TEXT_CONNECTION_ERROR");
            }
            finally
            {
                loading = false;
                IsRefreshing = false;
            }
        }

        /// <summary>
        /// The number of tasks of each status, as a report gives them: completed (ok), failed
        /// (not ok), skipped and not started (to do).
        /// </summary>
        private static List<TaskOverviewReportItemModel> Count(IEnumerable<TaskItem> tasks) => new List<TaskOverviewReportItemModel>
        {
            new TaskOverviewReportItemModel { TaskStatus = TaskStatusEnum.Completed, NrOfItems = tasks.Count(t => t.Status == TaskStatusEnum.Ok) },
            new TaskOverviewReportItemModel { TaskStatus = TaskStatusEnum.Failed, NrOfItems = tasks.Count(t => t.Status == TaskStatusEnum.NotOk) },
            new TaskOverviewReportItemModel { TaskStatus = TaskStatusEnum.Skipped, NrOfItems = tasks.Count(t => t.Status == TaskStatusEnum.Skipped) },
            new TaskOverviewReportItemModel { TaskStatus = TaskStatusEnum.NotStarted, NrOfItems = tasks.Count(t => t.Status == TaskStatusEnum.Todo) }
        };

        /// <summary>
        /// Null, before the first load, and four zero counts both hide the bar; counts of 0, 0, 0
        /// and 1 show it.
        /// </summary>
        private static bool HasTasks(List<TaskOverviewReportItemModel> items) => items != null && items.Sum(i => i.NrOfItems) > 0;

        /// <summary>
        /// Star rows share the remaining height equally, so with three bars visible each gets a
        /// third, and a hidden bar's row collapses to zero.
        /// </summary>
        private static GridLength RowHeight(bool visible) => visible ? GridLength.Star : new GridLength(0);
    }
}
