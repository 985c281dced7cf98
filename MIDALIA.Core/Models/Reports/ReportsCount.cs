namespace MIDALIA.Core.Models.Reports
{
    /// <summary>
    /// One bar of a report: its caption, and the numbers done and still to do.
    /// </summary>
    public class ReportsCount
    {
        public string Subscript { get; set; }

        public int NrDone { get; set; }

        public int NrTodo { get; set; }
    }
}
