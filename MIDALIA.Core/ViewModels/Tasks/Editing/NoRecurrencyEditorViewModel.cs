/*
 * Seeds the date and the picked shifts from the stored rule when it is a one-off, and otherwise
 * uses today with no shifts picked; Apply writes the date and the picked shifts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MIDALIA.Api.Models.Enumerations;
using MIDALIA.Api.Models.Tasks;

namespace MIDALIA.Core.ViewModels.Tasks.Editing
{
    /// <summary>
    /// A task that comes once: on a date, in the shifts picked.
    /// </summary>
    public class NoRecurrencyEditorViewModel : RecurrencyEditorViewModel
    {
        private DateTime date;

        public NoRecurrencyEditorViewModel(RecurrencyDatesViewModel dates, TaskRecurrency recurrency, IEnumerable<Shift> shifts) : base(dates)
        {
            var own = recurrency.Type == RecurrencyTypeEnum.NoRecurrency;
            // Without a stored date, the date falls back to today.
            date = own && recurrency.Date.HasValue ? recurrency.Date.Value : DateTime.Today;
            CurrenctDisplayedShift = new ShiftDayViewModel(date.DayOfWeek, shifts, own ? recurrency.Shifts : Enumerable.Empty<ShiftOfDay>());
        }

        public DateTime Date { get => date; set => SetProperty(ref date, value); }

        public ShiftDayViewModel CurrenctDisplayedShift { get; }

        public override void Apply(TaskRecurrency recurrency)
        {
            recurrency.Date = Date;
            // The shift rows were built for the first date's weekday, but the picked shifts are
            // stamped with the current Date's weekday, so picks made for a Monday are saved under
            // Wednesday once the date moves to a Wednesday.
            recurrency.Shifts = CurrenctDisplayedShift.Picked(Date.DayOfWeek).ToList();
        }
    }
}
