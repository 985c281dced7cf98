/*
 * Extends TaskComment with display values; From copies a comment's text, author, date, tags and
 * attachments into a new CommentModel and returns null for a null comment.
 */
using System;
using System.Linq;
using MIDALIA.Api.Models.Tasks;

namespace MIDALIA.Core.Models.Comments
{
    /// <summary>
    /// A task's comment as the comment pages show it.
    /// </summary>
    public class CommentModel : TaskComment
    {
        public DateTime LocalCommentDate => CreatedAt.ToLocalTime();

        /// <summary>
        /// Null and empty Tags both give false.
        /// </summary>
        public bool ContainsTags => Tags?.Any() == true;

        public bool HasAttachments => Attachments?.Any() == true;

        public static CommentModel From(TaskComment comment) => comment == null ? null : new CommentModel
        {
            CommentText = comment.CommentText,
            CreatedBy = comment.CreatedBy,
            CreatedAt = comment.CreatedAt,
            Tags = comment.Tags,
            Attachments = comment.Attachments
        };
    }
}
