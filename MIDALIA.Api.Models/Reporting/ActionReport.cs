using System.Collections.Generic;

namespace MIDALIA.Api.Models.Reporting
{
    /// <summary>
    /// The area's actions counted by status, as the status bar shows them in segments: open (Op),
    /// past their due date (Exp) and closed (Clo). The stored actions know no other status, so
    /// the other counts stay 0.
    /// </summary>
    public class ReportingGridCount
    {
        public int CountNr { get; set; }

        public int CountPr { get; set; }

        public int CountAo { get; set; }

        public int CountLoc { get; set; }

        public int CountOp { get; set; }

        public int CountNv { get; set; }

        public int CountReO { get; set; }

        public int CountHld { get; set; }

        public int CountExp { get; set; }

        public int CountClo { get; set; }
    }

    /// <summary>
    /// The area's actions overdue, to clarify, not validated and closed.
    /// </summary>
    public class ReportingNumberCounts
    {
        public int OverdueCount { get; set; }

        public int ToClarifyCount { get; set; }

        public int NotValidatedCount { get; set; }

        public int ClosedCount { get; set; }
    }

    /// <summary>
    /// A bar of the action report: the area's actions due in a period (or made by one person),
    /// resolved and not, and which they are.
    /// </summary>
    public class ActionReportCount
    {
        public string Name { get; set; }

        public int Resolved { get; set; }

        public int Unresolved { get; set; }

        public List<int> ActionIds { get; set; } = new List<int>();
    }
}
