/*
 * Builds the three home charts from one task report of the work area, one row per template. The
 * chart of how we performed sums each status over all rows. The deviations chart keeps the five
 * rows with the most NotOk. The follow-up chart sums actions and finished actions. A connection
 * error shows a message and leaves the charts as they were.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using MIDALIA.Api.Models.Enumerations;
using MIDALIA.Core.ApiHandlers;
using MIDALIA.Core.Classes;
using MIDALIA.Core.Interfaces;
using MIDALIA.Core.Models.Reports;
using MIDALIA.Core.Models.Tasks;
using MIDALIA.Core.ViewModels.Base;

namespace MIDALIA.Core.ViewModels
{
    /// <summary>
    /// The home page's task report of the area: how did we perform (its tasks by status), the five
    /// templates with most deviations, and whether we follow them up with actions.
    /// </summary>
    public class HomeViewModel : BaseViewModel
    {
        private readonly ApiClient api;
        /// <summary>
        /// A sequence holding a single list, one entry per status, which is the shape the
        /// performance chart binds to.
        /// </summary>
        private IEnumerable<List<TaskOverviewReportItemModel>> top5PI;
        private IEnumerable<TaskReportItemModel> top5Deviations;
        private IEnumerable<TaskReportItemModel> doWeFollow;

        public HomeViewModel(INavigationService navigationService, ApiClient api) : base(navigationService)
        {
            this.api = api;
        }

        /// <summary>
        /// The deviations' rows take the colour of this status.
        /// </summary>
        public TaskStatusEnum TaskStatus => TaskStatusEnum.NotOk;

        public IEnumerable<List<TaskOverviewReportItemModel>> Top5PI { get => top5PI; set => SetProperty(ref top5PI, value); }

        public IEnumerable<TaskReportItemModel> Top5Deviations { get => top5Deviations; set => SetProperty(ref top5Deviations, value); }

        /// <summary>
        /// One row: the actions taken on the area's deviations, and how many of them are done.
        /// </summary>
        public IEnumerable<TaskReportItemModel> DoWeFollow { get => doWeFollow; set => SetProperty(ref doWeFollow, value); }

        public override async Task Init(object parameter = null)
        {
            // Set before the request, so the header shows the area's name even when loading fails.
            Title = Settings.WorkAreaName;
            try
            {
                var report = await api.GetTaskReportAsync(Settings.WorkAreaId);
                Top5PI = new[]
                {
                    new List<TaskOverviewReportItemModel>
                    {
                        // Each status count is summed over every row of the report, giving one
                        // area-wide total per status.
                        new TaskOverviewReportItemModel { TaskStatus = TaskStatusEnum.Ok, NrOfItems = report.Sum(r => r.Ok) },
                        new TaskOverviewReportItemModel { TaskStatus = TaskStatusEnum.NotOk, NrOfItems = report.Sum(r => r.NotOk) },
                        new TaskOverviewReportItemModel { TaskStatus = TaskStatusEnum.Skipped, NrOfItems = report.Sum(r => r.Skipped) },
                        new TaskOverviewReportItemModel { TaskStatus = TaskStatusEnum.Todo, NrOfItems = report.Sum(r => r.Todo) }
                    }
                };
                // Only rows with at least one NotOk are kept, most deviations first, with ties
                // ordered by name, and at most five remain.
                Top5Deviations = report.Where(r => r.NotOk > 0).OrderByDescending(r => r.NotOk).ThenBy(r => r.Name).Take(5)
                    .Select(r => new TaskReportItemModel
                    {
                        Name = r.Name,
                        DisplayAmount = r.NotOk,
                        CalculatedPercentage = r.NotOk * 100 / (r.Ok + r.NotOk + r.Skipped + r.Todo)
                    }).ToList();
                // The area-wide totals of ActionCount and ActionDoneCount, wrapped as the chart's
                // only row.
                DoWeFollow = new[] { new TaskReportItemModel { ActionCount = report.Sum(r => r.ActionCount), ActionDoneCount = report.Sum(r => r.ActionDoneCount) } };
            }
            catch (HttpRequestException)
            {
                await DisplayMessageAsync("BASE_TEXT_CONNECTION_ERROR");
            }
            // Runs whether or not the report loaded.
            await base.Init(parameter);
        }
    }
}
