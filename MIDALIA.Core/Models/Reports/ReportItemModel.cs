using System.Collections.Generic;

namespace MIDALIA.Core.Models.Reports
{
    /// <summary>
    /// A bar or row of a report: its name or caption (Subscript), its count, the count's share of
    /// the largest one (PercentageRelative, the bar's length) and of its whole (CalculatedPercentage).
    /// </summary>
    public class ReportItemModel
    {
        public string Name { get; set; }

        public string Subscript { get; set; }

        public int CountNr { get; set; }

        public int PercentageRelative { get; set; }

        public int CalculatedPercentage { get; set; }

        public int CountNrResolved { get; set; }

        public int CountNrUnresolved { get; set; }

        /// <summary>
        /// The resolved share of the count.
        /// </summary>
        public int PercentageOk => Percentage(CountNrResolved, CountNr);

        /// <summary>
        /// The actions the row counts, which open behind it.
        /// </summary>
        public List<int> ActionIds { get; set; } = new List<int>();

        /// <summary>
        /// The part's share of the whole in whole percents, rounded down; none of nothing.
        /// </summary>
        public static int Percentage(int part, int whole) => whole == 0 ? 0 : part * 100 / whole;
    }
}
