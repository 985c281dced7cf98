using System;
using System.Collections.Generic;
using MIDALIA.Api.Models.Enumerations;

namespace MIDALIA.Api.Models.Tasks
{
    /// <summary>
    /// A task of a work area: one run of a task template, due at DueAt, with the status it was
    /// given.
    /// </summary>
    public class TaskItem
    {
        public int Id { get; set; }

        public int AreaId { get; set; }

        public int TemplateId { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public string Picture { get; set; }

        public string Video { get; set; }

        public DateTime DueAt { get; set; }

        public TaskStatusEnum Status { get; set; }

        /// <summary>
        /// When the task was given its status; null while it is to do.
        /// </summary>
        public DateTime? MarkedAt { get; set; }

        public TaskComment Comment { get; set; }

        public List<TaskProperty> Properties { get; set; } = new List<TaskProperty>();

        public string SkipReason { get; set; }

        public string PictureProof { get; set; }

        public int ActionsCount { get; set; }

        public int ActionsDoneCount { get; set; }
    }
}
