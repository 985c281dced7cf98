/*
 * Holds one answered item of a signed audit as a read-only snapshot. The constructor copies
 * status, score, comment text and tags from the item, and only ActionBubbleCount can change
 * afterwards.
 */
using System.Collections.Generic;
using MIDALIA.Api.Models.Checklists;
using MIDALIA.Api.Models.Enumerations;
using MIDALIA.Api.Models.Tags;
using MIDALIA.Core.Interfaces;

namespace MIDALIA.Core.Models.Tasks
{
    /// <summary>
    /// An item of a signed audit with its answer, as the completed audit lists it.
    /// </summary>
    public class TasksTaskModel : IDetailItem
    {
        public TasksTaskModel(ChecklistItem item)
        {
            Id = item.Id;
            Name = item.Name;
            Description = item.Description;
            Picture = item.Picture;
            TaskStatus = item.Status;
            Score = item.Score;
            // The comment is kept as plain text; an item with no comment gives null.
            Comment = item.Comment?.CommentText;
            Tags = item.Tags;
        }

        public int Id { get; }

        public string Name { get; }

        public string Description { get; }

        public string Picture { get; }

        public TaskStatusEnum TaskStatus { get; }

        public int? Score { get; }

        public string Comment { get; }

        public List<Tag> Tags { get; }

        /// <summary>
        /// An audit item never has a video, so its detail shows only the picture.
        /// </summary>
        public bool HasVideo => false;

        public string CommentString => Comment;

        public int ActionBubbleCount { get; set; }
    }
}
