using MIDALIA.Api.Models.Enumerations;

namespace MIDALIA.Core.Interfaces.Tasks
{
    /// <summary>
    /// What a task tile shows: picture, name, status, score and the number of actions on it.
    /// </summary>
    public interface ITaskTemplateModel
    {
        string DisplayPicture { get; }

        int ActionBubbleCount { get; }

        TaskStatusEnum FilterStatus { get; }

        string Name { get; }

        int? Score { get; }
    }
}
