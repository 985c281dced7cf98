using System.Collections.Generic;

namespace MIDALIA.Core.Models.Reports
{
    /// <summary>
    /// A node of the report tree: a work area with its checklist templates, or one template.
    /// </summary>
    public class ReportTreeItem
    {
        public string Name { get; set; }

        public int AreaId { get; set; }

        public int? TemplateId { get; set; }

        public List<ReportTreeItem> Items { get; set; } = new List<ReportTreeItem>();
    }
}
