namespace MIDALIA.Api.Models.Enumerations
{
    /// <summary>
    /// The status of a task: the filter statuses (Ok, NotOk, Skipped, Todo), the report statuses
    /// (Completed, Failed, NotStarted) and the running ones (Paused, InProgress).
    /// </summary>
    public enum TaskStatusEnum
    {
        Todo,
        Ok,
        NotOk,
        Skipped,
        NotStarted,
        Completed,
        Failed,
        Paused,
        InProgress
    }
}
