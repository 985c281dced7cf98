using MIDALIA.Api.Models.Enumerations;

namespace MIDALIA.Api.Models.Tasks
{
    /// <summary>
    /// The status a task is given, the reason of a skip, and whether its picture proof goes.
    /// </summary>
    public class TaskStatusChange
    {
        public TaskStatusEnum Status { get; set; }

        public string Reason { get; set; }

        public bool RemovePictureProof { get; set; }
    }
}
