/*
 * Turns a server ActionItem into the row the action lists show: From copies its fields, takes the
 * first image as Image1 and derives FilterStatus, while RetrieveImagesOffline and
 * UnviewedCommentNr keep their defaults of false and 0 for other code to set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MIDALIA.Api.Models.Actions;
using MIDALIA.Core.Enumerations;

namespace MIDALIA.Core.Models.Actions
{
    /// <summary>
    /// An action as the action lists show it.
    /// </summary>
    public class BasicActionsModel
    {
        public int Id { get; set; }

        public int? TaskId { get; set; }

        public string Description { get; set; }

        public string Comment { get; set; }

        public int CreatedById { get; set; }

        public string CreatedBy { get; set; }

        public DateTime DueDate { get; set; }

        /// <summary>
        /// Resolved wins over any date; otherwise an action due yesterday is PastDue, while one due
        /// today stays Unresolved, since From compares only the date part with DateTime.Today.
        /// </summary>
        public ActionStatusEnum FilterStatus { get; set; }

        public List<int> AssignedUserIds { get; set; } = new List<int>();

        /// <summary>
        /// Null when the action has no images, as From takes it with FirstOrDefault.
        /// </summary>
        public string Image1 { get; set; }

        public List<string> Images { get; set; } = new List<string>();

        public bool RetrieveImagesOffline { get; set; }

        public int UnviewedCommentNr { get; set; }

        /// <summary>
        /// The server's action; it is past due when unresolved after its due day.
        /// </summary>
        public static BasicActionsModel From(ActionItem action) => new BasicActionsModel
        {
            Id = action.Id,
            TaskId = action.TaskId,
            Description = action.Description,
            Comment = action.Comment,
            CreatedById = action.CreatedById,
            CreatedBy = action.CreatedBy,
            DueDate = action.DueDate,
            AssignedUserIds = action.AssignedUserIds,
            Image1 = action.Images.FirstOrDefault(),
            Images = action.Images,
            FilterStatus = action.IsResolved ? ActionStatusEnum.Resolved : action.DueDate.Date < DateTime.Today ? ActionStatusEnum.PastDue : ActionStatusEnum.Unresolved
        };
    }
}
