/*
 * Unit tests, without the app host, for the task recurrence rules and their editor view models.
 * Dates lists the days a TaskRecurrency produces between two parsed dates, for weekly and monthly
 * rules. The editors for shifts and for the monthly forms write their choices into a rule through
 * Apply. RecurrencyDatesViewModel keeps the start and end dates consistent with each other and
 * with their limits.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MIDALIA.Api.Models.Enumerations;
using MIDALIA.Api.Models.Tasks;
using MIDALIA.Core.ViewModels.Tasks.Editing;
using Xunit;

namespace MIDALIA.Tests
{
    public class RecurrencyTests
    {
        /// <summary>
        /// Parses both bounds and asks the rule for its dates in that range.
        /// </summary>
        private static List<DateTime> Dates(TaskRecurrency rule, string from, string to) =>
            rule.Dates(DateTime.Parse(from), DateTime.Parse(to)).ToList();

        [Fact]
        public void AWeeklyRuleGivesItsWeekdaysEveryNthWeekFromTheStartUntilTheEnd()
        {
            // A rule for every second week on Monday and Thursday, starting on Wednesday the 6th.
            // Thursday the 7th is in the start's week, the next week is skipped, and the week
            // after gives Monday the 18th and Thursday the 21st, which is the end date.
            var rule = new TaskRecurrency { Type = RecurrencyTypeEnum.Week, Week = 2, Weekdays = { DayOfWeek.Monday, DayOfWeek.Thursday }, StartDate = new DateTime(2027, 1, 6), EndDate = new DateTime(2027, 1, 21) };

            Assert.Equal(new[] { new DateTime(2027, 1, 7), new DateTime(2027, 1, 18), new DateTime(2027, 1, 21) }, Dates(rule, "2027-01-01", "2027-02-28"));

            // With Forever set, the end date no longer limits the rule. The week of the 25th is
            // skipped, so Monday, the 1st of February, is the first date.
            rule.Forever = true;
            Assert.Equal(new DateTime(2027, 2, 1), Dates(rule, "2027-01-25", "2027-02-28").First());
        }

        [Fact]
        public void AMonthlyRuleGivesTheDayOfTheMonthOrTheNthOrLastWeekday()
        {
            // Day 31 of every month: February and April have no 31st and are skipped rather than
            // moved to their last day.
            var rule = new TaskRecurrency { Type = RecurrencyTypeEnum.Month, Forever = true, Week = 31, MonthMonth = 1 };
            Assert.Equal(new[] { new DateTime(2027, 1, 31), new DateTime(2027, 3, 31) }, Dates(rule, "2027-01-01", "2027-04-30"));

            // The second Tuesday of every second month from January: the 12th of January and the
            // 9th of March, with February and April skipped.
            rule = new TaskRecurrency { Type = RecurrencyTypeEnum.Month, StartDate = new DateTime(2027, 1, 1), IsWeekDay = true, WeekDayNumber = 2, WeekDay = DayOfWeek.Tuesday, MonthWeek = 2 };
            Assert.Equal(new[] { new DateTime(2027, 1, 12), new DateTime(2027, 3, 9) }, Dates(rule, "2027-01-01", "2027-04-30"));

            // WeekDayNumber 5 gives the last Tuesday: January has only four Tuesdays, so its 26th
            // is taken, and February's last is its 23rd.
            rule.WeekDayNumber = 5;
            rule.MonthWeek = 1;
            Assert.Equal(new[] { new DateTime(2027, 1, 26), new DateTime(2027, 2, 23) }, Dates(rule, "2027-01-01", "2027-02-28"));
        }

        [Fact]
        public void TheEditorsWriteTheShiftsPickedAndOneOfTheTwoMonthlyForms()
        {
            var shifts = new[] { new Shift { Number = 1 }, new Shift { Number = 2 } };
            // Shifts are indexed from Monday, so index 1 is Tuesday and index 4 is Friday.
            // Items[1] is shift number 2.
            var editor = new ShiftsRecurrencyEditorViewModel(new RecurrencyDatesViewModel(), new TaskRecurrency(), shifts);
            var tuesday = editor.Shifts[1];
            tuesday.SelectAll = true;
            editor.Shifts[4].Items[1].IsChecked = true;
            // Unchecking one shift after SelectAll also clears SelectAll, and only Tuesday's shift
            // 2 and Friday's shift 2 are written.
            tuesday.Items[0].IsChecked = false;
            Assert.False(tuesday.SelectAll);
            var rule = new TaskRecurrency();
            editor.Apply(rule);
            Assert.Equal(new[] { (DayOfWeek.Tuesday, 2), (DayOfWeek.Friday, 2) }, rule.Shifts.Select(s => (s.Day, s.Shift)));

            var month = new MonthRecurrencyEditorViewModel(new RecurrencyDatesViewModel(), new TaskRecurrency()) { IsWeekDay = true };
            // The two monthly forms exclude each other: choosing the weekday form clears the
            // day-of-month form.
            Assert.False(month.IsDayOfMonth);
            // The option at index 4 writes week number 1 and Friday into the rule.
            month.WeekDayValue = month.WeekDayOptions[4];
            month.Apply(rule);
            Assert.True(rule.IsWeekDay);
            Assert.Equal((1, DayOfWeek.Friday), (rule.WeekDayNumber, rule.WeekDay));
        }

        [Fact]
        public void TheEndCannotBeChosenBeforeTheStartNorTheStartAfterTheEnd()
        {
            var dates = new RecurrencyDatesViewModel();
            // Without dates, the end can be no earlier than today and the start no later than
            // LatestDate.
            Assert.Equal(DateTime.Today, dates.MinimumEndDate);
            Assert.Equal(RecurrencyDatesViewModel.LatestDate, dates.MaximumStartDate);

            dates.StartDate = DateTime.Today.AddDays(10);
            dates.EndDate = DateTime.Today.AddDays(5);
            // An end set before the start is moved up to the start.
            Assert.Equal(DateTime.Today.AddDays(10), dates.EndDate);

            dates.EndDate = DateTime.Today.AddDays(20);
            dates.StartDate = DateTime.Today.AddDays(30);
            // A start set after the end is moved back to the end, and the end's minimum follows
            // the start.
            Assert.Equal(DateTime.Today.AddDays(20), dates.StartDate);
            Assert.Equal(DateTime.Today.AddDays(20), dates.MinimumEndDate);

            // Clearing the end lifts the limit on the start back to LatestDate.
            dates.ClearEndDateCommand.Execute(null);
            Assert.Equal(RecurrencyDatesViewModel.LatestDate, dates.MaximumStartDate);
        }
    }
}
