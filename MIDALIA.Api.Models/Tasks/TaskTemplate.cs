using System.Collections.Generic;
using MIDALIA.Api.Models.Tags;

namespace MIDALIA.Api.Models.Tasks
{
    /// <summary>
    /// A task template of a work area: what its tasks show, the minutes planned for one, and the
    /// rule by which they recur. DueCount and DoneCount count its tasks still to do and done.
    /// </summary>
    public class TaskTemplate
    {
        public int Id { get; set; }

        public int AreaId { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public string Picture { get; set; }

        public int? PlannedTime { get; set; }

        public TaskRecurrency Recurrency { get; set; } = new TaskRecurrency();

        public List<Tag> Tags { get; set; } = new List<Tag>();

        public int StepsCount { get; set; }

        public int DueCount { get; set; }

        public int DoneCount { get; set; }
    }
}
