/*
 * Seeds every field from the stored rule when that rule is a month rule, and from defaults
 * otherwise. The two mode flags are kept exclusive through their setters, and the ordinal and
 * weekday choices are offered as named pairs. Apply writes the fields of both modes into the rule
 * whichever mode is chosen, so only IsWeekDay tells which of them applies.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using MIDALIA.Api.Models.Enumerations;
using MIDALIA.Api.Models.Tasks;

namespace MIDALIA.Core.ViewModels.Tasks.Editing
{
    /// <summary>
    /// A task every MonthMonth months on day Week of the month, or (IsWeekDay) every MonthWeek
    /// months on the first to fourth or last day of the week picked. One of the two is chosen.
    /// </summary>
    public class MonthRecurrencyEditorViewModel : RecurrencyEditorViewModel
    {
        private bool isDayOfMonth;
        private bool isWeekDay;
        private int? week;
        private int? monthMonth;
        private int? monthWeek;
        private KeyValuePair<string, int>? weekDayNumberValue;
        private KeyValuePair<string, DayOfWeek>? weekDayValue;

        public MonthRecurrencyEditorViewModel(RecurrencyDatesViewModel dates, TaskRecurrency recurrency) : base(dates)
        {
            var own = recurrency.Type == RecurrencyTypeEnum.Month;
            // A rule of another type starts in day-of-month mode.
            isWeekDay = own && recurrency.IsWeekDay;
            isDayOfMonth = !isWeekDay;
            // Without a stored month rule, the day and both intervals default to 1.
            week = own ? recurrency.Week : 1;
            monthMonth = own ? recurrency.MonthMonth : 1;
            monthWeek = own ? recurrency.MonthWeek : 1;
            // The ordinal names map to 1 through 5, so "Third" gives 3 and "Last" gives 5.
            WeekDayNumberOptions = new[] { "First", "Second", "Third", "Fourth", "Last" }.Select((n, i) => new KeyValuePair<string, int>(n, i + 1)).ToList();
            WeekDayOptions = WeekRecurrencyEditorViewModel.DaysOfWeek.Select(d => new KeyValuePair<string, DayOfWeek>(CultureInfo.CurrentCulture.DateTimeFormat.GetDayName(d), d)).ToList();
            // First throws when the stored number lies outside 1 to 5 or the stored weekday is not
            // among the options.
            weekDayNumberValue = WeekDayNumberOptions.First(o => o.Value == (own && recurrency.WeekDayNumber.HasValue ? recurrency.WeekDayNumber.Value : 1));
            weekDayValue = WeekDayOptions.First(o => o.Value == (own && recurrency.WeekDay.HasValue ? recurrency.WeekDay.Value : DayOfWeek.Monday));
        }

        public bool IsDayOfMonth
        {
            get => isDayOfMonth;
            set
            {
                // Setting a mode to true clears the other mode, while setting it to false leaves
                // the other as it is, so both can be false. The inner set to false does not call
                // back, which ends the chain.
                if (SetProperty(ref isDayOfMonth, value) && value)
                    IsWeekDay = false;
            }
        }

        public bool IsWeekDay
        {
            get => isWeekDay;
            set
            {
                if (SetProperty(ref isWeekDay, value) && value)
                    IsDayOfMonth = false;
            }
        }

        public int? Week { get => week; set => SetProperty(ref week, value); }

        public int? MonthMonth { get => monthMonth; set => SetProperty(ref monthMonth, value); }

        public int? MonthWeek { get => monthWeek; set => SetProperty(ref monthWeek, value); }

        public List<KeyValuePair<string, int>> WeekDayNumberOptions { get; }

        public List<KeyValuePair<string, DayOfWeek>> WeekDayOptions { get; }

        public KeyValuePair<string, int>? WeekDayNumberValue { get => weekDayNumberValue; set => SetProperty(ref weekDayNumberValue, value); }

        public KeyValuePair<string, DayOfWeek>? WeekDayValue { get => weekDayValue; set => SetProperty(ref weekDayValue, value); }

        public override void Apply(TaskRecurrency recurrency)
        {
            recurrency.IsWeekDay = IsWeekDay;
            recurrency.Week = Week;
            recurrency.MonthMonth = MonthMonth;
            // An empty selection writes null.
            recurrency.WeekDayNumber = WeekDayNumberValue?.Value;
            recurrency.WeekDay = WeekDayValue?.Value;
            recurrency.MonthWeek = MonthWeek;
        }
    }
}
