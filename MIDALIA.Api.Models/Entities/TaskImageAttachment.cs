namespace MIDALIA.Api.Models.Entities
{
    /// <summary>
    /// A photo attached to a task.
    /// </summary>
    public class TaskImageAttachment
    {
    }
}
