using MIDALIA.Api.Models.Enumerations;

namespace MIDALIA.Api.Models.Tasks
{
    /// <summary>
    /// A value a task asks for: its title, unit, type and limits, and the value given; a
    /// planned-time property takes the minutes the task took.
    /// </summary>
    public class TaskProperty
    {
        public int Id { get; set; }

        public string Title { get; set; }

        public string Unit { get; set; }

        public PropertyValueTypeEnum ValueType { get; set; }

        public decimal? Min { get; set; }

        public decimal? Max { get; set; }

        public bool IsPlannedTime { get; set; }

        public string Value { get; set; }
    }
}
