/*
 * Edits a shift recurrence as one row per weekday, Monday first, each built from the shift list
 * and the shifts already picked. Apply flattens the rows back into the recurrence's single list of
 * shifts per day.
 */
using System.Collections.Generic;
using System.Linq;
using MIDALIA.Api.Models.Enumerations;
using MIDALIA.Api.Models.Tasks;

namespace MIDALIA.Core.ViewModels.Tasks.Editing
{
    /// <summary>
    /// A task in the shifts picked on each day of the week.
    /// </summary>
    public class ShiftsRecurrencyEditorViewModel : RecurrencyEditorViewModel
    {
        public ShiftsRecurrencyEditorViewModel(RecurrencyDatesViewModel dates, TaskRecurrency recurrency, IEnumerable<Shift> shifts) : base(dates)
        {
            // A recurrence of another type starts with no shift picked.
            var picked = recurrency.Type == RecurrencyTypeEnum.Shifts ? recurrency.Shifts : new List<ShiftOfDay>();
            Shifts = WeekRecurrencyEditorViewModel.DaysOfWeek.Select(d => new ShiftDayViewModel(d, shifts, picked)).ToList();
        }

        public List<ShiftDayViewModel> Shifts { get; }

        public override void Apply(TaskRecurrency recurrency)
        {
            recurrency.Shifts = Shifts.SelectMany(d => d.Picked(d.Day)).ToList();
        }
    }
}
