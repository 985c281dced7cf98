using System;
using System.Linq;
using MIDALIA.Api.Models.Checklists;
using MIDALIA.Api.Models.Enumerations;

namespace MIDALIA.Core.Models.Checklists
{
    /// <summary>
    /// A started checklist as its tile shows it: who started it, its last change and how far it
    /// is done. Id -1 is the tile that starts a new one.
    /// </summary>
    public class ChecklistModel : ChecklistTemplateModel
    {
        public ChecklistModel(Checklist checklist)
        {
            Checklist = checklist;
            Id = checklist.Id;
            Name = checklist.Name;
            Picture = checklist.Picture;
            CreatedBy = checklist.CreatedBy;
            LastChange = checklist.LastChange.ToLocalTime();
            PercentageFinished = checklist.Items.Count == 0 ? 0 : 100d * checklist.Items.Count(i => i.Status != TaskStatusEnum.Todo) / checklist.Items.Count;
        }

        public ChecklistModel(ChecklistTemplateModel template)
        {
            Id = -1;
            TemplateId = template.Id;
            Name = template.Name;
            Picture = template.Picture;
        }

        public Checklist Checklist { get; }

        public int TemplateId { get; }

        public string CreatedBy { get; }

        public DateTime LastChange { get; }

        public double PercentageFinished { get; }
    }
}
