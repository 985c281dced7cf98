using System;
using System.Collections.Generic;
using System.Linq;
using MIDALIA.Api.Models.Enumerations;

namespace MIDALIA.Api.Models.Tasks
{
    /// <summary>
    /// How a task template recurs: once on Date; every Week weeks on the Weekdays; every MonthMonth
    /// months on day Week of the month, or (IsWeekDay) every MonthWeek months on the
    /// WeekDayNumber-th WeekDay (5 is the last); or by Shifts on days of the week. Only the days
    /// from StartDate (from which the weeks and months count) to EndDate count; Forever has no end.
    /// </summary>
    public class TaskRecurrency
    {
        public RecurrencyTypeEnum Type { get; set; }

        public bool Forever { get; set; }

        public DateTime? StartDate { get; set; }

        public DateTime? EndDate { get; set; }

        public DateTime? Date { get; set; }

        public int? Week { get; set; }

        public List<DayOfWeek> Weekdays { get; set; } = new List<DayOfWeek>();

        public bool IsWeekDay { get; set; }

        public int? MonthMonth { get; set; }

        public int? WeekDayNumber { get; set; }

        public DayOfWeek? WeekDay { get; set; }

        public int? MonthWeek { get; set; }

        public List<ShiftOfDay> Shifts { get; set; } = new List<ShiftOfDay>();

        /// <summary>
        /// The days from 'from' to 'to' (both included) on which the rule gives a task.
        /// </summary>
        public IEnumerable<DateTime> Dates(DateTime from, DateTime to)
        {
            var start = StartDate?.Date ?? from.Date;
            var first = from.Date > start ? from.Date : start;
            var last = !Forever && EndDate.HasValue && EndDate.Value.Date < to.Date ? EndDate.Value.Date : to.Date;
            for (var day = first; day <= last; day = day.AddDays(1))
            {
                if (Gives(day, start))
                    yield return day;
            }
        }

        private bool Gives(DateTime day, DateTime start)
        {
            switch (Type)
            {
                case RecurrencyTypeEnum.NoRecurrency:
                    return day == Date?.Date;
                case RecurrencyTypeEnum.Week:
                    var weeks = (int)((MondayOf(day) - MondayOf(start)).TotalDays / 7);
                    return Weekdays.Contains(day.DayOfWeek) && Every(weeks, Week);
                case RecurrencyTypeEnum.Month:
                    var months = (day.Year - start.Year) * 12 + day.Month - start.Month;
                    if (!IsWeekDay)
                        return day.Day == Week && Every(months, MonthMonth);
                    var number = (day.Day - 1) / 7 + 1;
                    var isLast = day.AddDays(7).Month != day.Month;
                    return day.DayOfWeek == WeekDay && (number == WeekDayNumber || (WeekDayNumber == 5 && isLast)) && Every(months, MonthWeek);
                default:
                    return Shifts.Any(s => s.Day == day.DayOfWeek);
            }
        }

        private static bool Every(int count, int? interval) => interval > 0 && count % interval.Value == 0;

        private static DateTime MondayOf(DateTime day) => day.AddDays(-(((int)day.DayOfWeek + 6) % 7));
    }
}
