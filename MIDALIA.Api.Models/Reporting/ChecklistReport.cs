using System.Collections.Generic;

namespace MIDALIA.Api.Models.Reporting
{
    /// <summary>
    /// The checklist report of a work area (or of one of its templates): each template's signed
    /// checklists, and the area's actions that follow the deviations up.
    /// </summary>
    public class ChecklistReport
    {
        public List<ChecklistTemplateReport> Templates { get; set; } = new List<ChecklistTemplateReport>();

        public int ActionCount { get; set; }

        public int ActionDoneCount { get; set; }
    }

    /// <summary>
    /// A checklist template: how often it was signed, and the answers of its items in those
    /// checklists by status.
    /// </summary>
    public class ChecklistTemplateReport
    {
        public string Name { get; set; }

        public int Done { get; set; }

        public int Ok { get; set; }

        public int NotOk { get; set; }

        public int Skipped { get; set; }

        public List<ChecklistItemReport> Items { get; set; } = new List<ChecklistItemReport>();
    }

    /// <summary>
    /// An item of a template: how often it was answered, and how often not ok.
    /// </summary>
    public class ChecklistItemReport
    {
        public string Name { get; set; }

        public int Answered { get; set; }

        public int NotOk { get; set; }
    }
}
