/*
 * Turns one checklist report into the four charts of a tree node. Init casts the parameter to
 * ReportTreeItem, fetches the report for its area and template, and builds from the per-template
 * totals: bars scaled against the most-done template, an Ok/NotOk/Skipped triple for each
 * template, the five items answered NotOk most often, and one action follow-up entry. Each list is
 * replaced whole through its private setter, which raises the change for binding. A connection
 * failure leaves the previous lists in place.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using MIDALIA.Api.Models.Enumerations;
using MIDALIA.Core.ApiHandlers;
using MIDALIA.Core.Interfaces;
using MIDALIA.Core.Models.Reports;
using MIDALIA.Core.Models.Tasks;
using MIDALIA.Core.ViewModels.Base;

namespace MIDALIA.Core.ViewModels.Reports
{
    /// <summary>
    /// The checklist report of a node of the report tree (an area, or one of its templates): how
    /// often each checklist was done, how we performed on its items, the five items most often not
    /// ok, and whether the area's actions follow them up.
    /// </summary>
    public class ChecklistReportViewModel : BaseViewModel
    {
        private readonly ApiClient api;
        private List<ReportItemModel> howOften;
        private List<List<TaskOverviewReportItemModel>> howDidWePerform;
        private List<ReportItemModel> top5Deviations;
        private List<TaskReportItemModel> doWeFollow;

        public ChecklistReportViewModel(INavigationService navigationService, ApiClient api) : base(navigationService)
        {
            this.api = api;
        }

        /// <summary>
        /// The deviations' bars take the colour of this status.
        /// </summary>
        public TaskStatusEnum TaskStatus => TaskStatusEnum.NotOk;

        public List<ReportItemModel> HowOften { get => howOften; private set => SetProperty(ref howOften, value); }

        public List<List<TaskOverviewReportItemModel>> HowDidWePerform { get => howDidWePerform; private set => SetProperty(ref howDidWePerform, value); }

        public List<ReportItemModel> Top5Deviations { get => top5Deviations; private set => SetProperty(ref top5Deviations, value); }

        public List<TaskReportItemModel> DoWeFollow { get => doWeFollow; private set => SetProperty(ref doWeFollow, value); }

        /// <summary>
        /// The parameter is the tree's node (ReportTreeItem).
        /// </summary>
        public override async Task Init(object parameter = null)
        {
            // The parameter must be a non-null ReportTreeItem. A node with no template selected
            // passes its TemplateId as it is.
            var node = (ReportTreeItem)parameter;
            Title = node.Name;
            try
            {
                var report = await api.GetChecklistReportAsync(node.AreaId, node.TemplateId);
                // DefaultIfEmpty makes Max return 0 instead of throwing when the report has no
                // templates. Each bar is then Percentage(Done, most), so the most-done template is
                // the reference for all the others.
                var most = report.Templates.Select(t => t.Done).DefaultIfEmpty().Max();
                HowOften = report.Templates.Select(t => new ReportItemModel
                {
                    Subscript = t.Name,
                    CountNr = t.Done,
                    PercentageRelative = ReportItemModel.Percentage(t.Done, most)
                }).ToList();
                // Each template gets its own three-element list, in the order Ok, NotOk, Skipped.
                HowDidWePerform = report.Templates.Select(t => new List<TaskOverviewReportItemModel>
                {
                    new TaskOverviewReportItemModel { TaskStatus = TaskStatusEnum.Ok, NrOfItems = t.Ok },
                    new TaskOverviewReportItemModel { TaskStatus = TaskStatusEnum.NotOk, NrOfItems = t.NotOk },
                    new TaskOverviewReportItemModel { TaskStatus = TaskStatusEnum.Skipped, NrOfItems = t.Skipped }
                }).ToList();
                // Items with no NotOk answers are dropped, so fewer than five can result. Equal
                // counts are ordered by name. Items are taken across all templates, so two items
                // with the same name from different templates stay separate.
                Top5Deviations = report.Templates.SelectMany(t => t.Items).Where(i => i.NotOk > 0)
                    .OrderByDescending(i => i.NotOk).ThenBy(i => i.Name).Take(5)
                    .Select(i => new ReportItemModel { Name = i.Name, CountNr = i.NotOk, CalculatedPercentage = ReportItemModel.Percentage(i.NotOk, i.Answered) }).ToList();
                // The action totals go into a one-element list, the shape the DoWeFollow property
                // has.
                DoWeFollow = new List<TaskReportItemModel> { new TaskReportItemModel { ActionCount = report.ActionCount, ActionDoneCount = report.ActionDoneCount } };
            }
            catch (HttpRequestException)
            {
                await DisplayMessageAsync("BASE_TEXT_CONNECTION_ERROR");
            }
            // base.Init runs whether or not the report loaded.
            await base.Init(parameter);
        }
    }
}
