using System;
using System.Collections.Generic;

namespace MIDALIA.Api.Models.Actions
{
    /// <summary>
    /// An action of a work area, as the server stores it: what to do, by when, who made it and who
    /// is assigned, and whether it is resolved.
    /// </summary>
    public class ActionItem
    {
        public int Id { get; set; }

        public int AreaId { get; set; }

        /// <summary>
        /// The task the action was made from, or null.
        /// </summary>
        public int? TaskId { get; set; }

        public string Description { get; set; }

        public string Comment { get; set; }

        public int CreatedById { get; set; }

        public string CreatedBy { get; set; }

        public DateTime DueDate { get; set; }

        public bool IsResolved { get; set; }

        public List<int> AssignedUserIds { get; set; } = new List<int>();

        public List<string> Images { get; set; } = new List<string>();
    }
}
