using System;

namespace MIDALIA.Api.Models.Tasks
{
    /// <summary>
    /// A shift of the factory's day, by its number; one that ends before it starts ends the next day.
    /// </summary>
    public class Shift
    {
        public int Number { get; set; }

        public TimeSpan StartTime { get; set; }

        public TimeSpan EndTime { get; set; }
    }

    /// <summary>
    /// A shift on a day of the week, as a recurrence picks it.
    /// </summary>
    public class ShiftOfDay
    {
        public DayOfWeek Day { get; set; }

        public int Shift { get; set; }
    }
}
