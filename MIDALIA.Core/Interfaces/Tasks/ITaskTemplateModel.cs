using MIDALIA.Api.Models.Enumerations;
using MIDALIA.Core.Models.Comments;

namespace MIDALIA.Core.Interfaces.Tasks
{
    /// <summary>
    /// What a task tile shows: picture, name, status, score and the number of actions on it; and
    /// the comment on it, which the comment page writes.
    /// </summary>
    public interface ITaskTemplateModel
    {
        string DisplayPicture { get; }

        int ActionBubbleCount { get; }

        TaskStatusEnum FilterStatus { get; }

        string Name { get; }

        int? Score { get; }

        CommentModel Comment { get; set; }
    }
}
