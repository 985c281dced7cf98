namespace MIDALIA.Core.Models.Reports
{
    /// <summary>
    /// A row of the home report: a task template with its deviations (DisplayAmount, the share of
    /// its tasks in CalculatedPercentage) and the actions taken on them.
    /// </summary>
    public class TaskReportItemModel
    {
        public string Name { get; set; }

        public int DisplayAmount { get; set; }

        public int CalculatedPercentage { get; set; }

        public int ActionCount { get; set; }

        public int ActionDoneCount { get; set; }

        public int PercentageActionDone => ActionCount == 0 ? 0 : ActionDoneCount * 100 / ActionCount;
    }
}
