namespace MIDALIA.Core.Models.Audits
{
    /// <summary>
    /// How many items of a signed checklist or audit have one status, and the status's colour.
    /// </summary>
    public class TaskStatusCountModel
    {
        public string Color { get; set; }

        public int ItemNumber { get; set; }
    }
}
