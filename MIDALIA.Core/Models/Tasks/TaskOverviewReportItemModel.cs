using MIDALIA.Api.Models.Enumerations;

namespace MIDALIA.Core.Models.Tasks
{
    /// <summary>
    /// How many tasks of the overview have one status.
    /// </summary>
    public class TaskOverviewReportItemModel
    {
        public int NrOfItems { get; set; }

        public TaskStatusEnum TaskStatus { get; set; }
    }
}
