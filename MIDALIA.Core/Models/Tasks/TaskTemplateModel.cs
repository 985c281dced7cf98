using System.Collections.Generic;
using MIDALIA.Api.Models.Enumerations;
using MIDALIA.Api.Models.Tags;
using MIDALIA.Api.Models.Tasks;
using MIDALIA.Core.Extensions;
using MIDALIA.Core.Interfaces;

namespace MIDALIA.Core.Models.Tasks
{
    /// <summary>
    /// A task template as the all-tasks pages show it: its area, how it recurs, its tags, whether it
    /// has steps to explain it, and how many of its tasks are to do and done.
    /// </summary>
    public class TaskTemplateModel : BasicTaskModel, IDetailItem
    {
        public TaskTemplateModel(TaskTemplate template, string areaPath)
        {
            Id = TemplateId = template.Id;
            Name = template.Name;
            Description = template.Description;
            Picture = template.Picture;
            AreaId = template.AreaId;
            AreaPath = areaPath;
            RecurrencyType = template.Recurrency.Type;
            Tags = template.Tags;
            HasExtraInformation = template.StepsCount > 0;
            DueCount = template.DueCount;
            DoneCount = template.DoneCount;
        }

        public int AreaId { get; }

        public string AreaPath { get; }

        public RecurrencyTypeEnum RecurrencyType { get; }

        public List<Tag> Tags { get; }

        public bool HasExtraInformation { get; }

        public bool HasStepsOrWorkInstructions => HasExtraInformation;

        public int DueCount { get; }

        public int DoneCount { get; }

        public string Counts => string.Format("ALL_TASKS_DUE_DONE_TEXT".GetValueFromDictionary(), DueCount, DoneCount);

        bool IDetailItem.HasVideo => false;

        /// <summary>
        /// A template has no due date, so its detail shows none and no "overdue".
        /// </summary>
        public new string DueDateString => null;

        public new string OverDueString => null;
    }
}
