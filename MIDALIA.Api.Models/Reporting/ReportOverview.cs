namespace MIDALIA.Api.Models.Reporting
{
    /// <summary>
    /// The report dashboard's figures of a work area over the last 30 days: its tasks by status,
    /// its signed checklists with their items by status, and its actions.
    /// </summary>
    public class ReportOverview
    {
        public int TasksOk { get; set; }

        public int TasksNotOk { get; set; }

        public int TasksSkipped { get; set; }

        public int TasksTodo { get; set; }

        public int ChecklistsDone { get; set; }

        public int ChecklistItemsOk { get; set; }

        public int ChecklistItemsNotOk { get; set; }

        public int ActionsOpen { get; set; }

        public int ActionsOverdue { get; set; }

        public int ActionsResolved { get; set; }
    }
}
