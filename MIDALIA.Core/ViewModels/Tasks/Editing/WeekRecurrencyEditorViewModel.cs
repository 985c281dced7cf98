/*
 * Edits a weekly recurrence: an interval in weeks and a tick box for each weekday, Monday to
 * Sunday. These are loaded from the recurrence only when it is already weekly, and Apply writes
 * them back into it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using MIDALIA.Api.Models.Enumerations;
using MIDALIA.Api.Models.Tasks;
using MIDALIA.Core.ViewModels.Base;

namespace MIDALIA.Core.ViewModels.Tasks.Editing
{
    /// <summary>
    /// A task every Week weeks on the days of the week picked.
    /// </summary>
    public class WeekRecurrencyEditorViewModel : RecurrencyEditorViewModel
    {
        private int? week;

        public WeekRecurrencyEditorViewModel(RecurrencyDatesViewModel dates, TaskRecurrency recurrency) : base(dates)
        {
            // A recurrence of another type starts at every week (1) with no day ticked, instead of
            // reading its unrelated Week and Weekdays.
            var own = recurrency.Type == RecurrencyTypeEnum.Week;
            week = own ? recurrency.Week : 1;
            Weekdays = DaysOfWeek.Select(d => new WeekdayOption { Key = d, Value = own && recurrency.Weekdays.Contains(d) }).ToList();
        }

        /// <summary>
        /// Monday to Sunday.
        /// </summary>
        public static IEnumerable<DayOfWeek> DaysOfWeek => Enumerable.Range(1, 7).Select(d => (DayOfWeek)(d % 7));

        public int? Week { get => week; set => SetProperty(ref week, value); }

        public List<WeekdayOption> Weekdays { get; }

        public override void Apply(TaskRecurrency recurrency)
        {
            recurrency.Week = Week;
            // Only ticked days are kept, in Monday-to-Sunday order; with none ticked the list is
            // empty.
            recurrency.Weekdays = Weekdays.Where(d => d.Value).Select(d => d.Key).ToList();
        }

        public class WeekdayOption : BindableBase
        {
            private bool value;

            public DayOfWeek Key { get; set; }

            /// <summary>
            /// The abbreviated day name comes from the current culture, so the labels follow the
            /// user's language.
            /// </summary>
            public string KeyDisplay => CultureInfo.CurrentCulture.DateTimeFormat.GetAbbreviatedDayName(Key);

            public bool Value { get => value; set => SetProperty(ref this.value, value); }
        }
    }
}
