using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using MIDALIA.Api.Models.Tasks;
using MIDALIA.Core.ViewModels.Base;

namespace MIDALIA.Core.ViewModels.Tasks.Editing
{
    /// <summary>
    /// The shifts of a day of the week; SelectAll is true while every shift is picked, and picks
    /// or drops them all.
    /// </summary>
    public class ShiftDayViewModel : BindableBase
    {
        public ShiftDayViewModel(DayOfWeek day, IEnumerable<Shift> shifts, IEnumerable<ShiftOfDay> picked)
        {
            Day = day;
            Items = shifts.Select(s => new ShiftListItemViewModel { Shift = s.Number, StartTime = s.StartTime, EndTime = s.EndTime, IsChecked = picked.Any(p => p.Day == day && p.Shift == s.Number) }).ToList();
            foreach (var item in Items)
                item.PropertyChanged += (s, e) => OnPropertyChanged(nameof(SelectAll));
        }

        public DayOfWeek Day { get; }

        public string DisplayWeekDay => CultureInfo.CurrentCulture.DateTimeFormat.GetDayName(Day);

        public List<ShiftListItemViewModel> Items { get; }

        public bool SelectAll
        {
            get => Items.Count > 0 && Items.All(i => i.IsChecked);
            set
            {
                if (value == SelectAll)
                    return;
                foreach (var item in Items)
                    item.IsChecked = value;
            }
        }

        /// <summary>
        /// The picked shifts, on the day given.
        /// </summary>
        public IEnumerable<ShiftOfDay> Picked(DayOfWeek day) => Items.Where(i => i.IsChecked).Select(i => new ShiftOfDay { Day = day, Shift = i.Shift });
    }
}
