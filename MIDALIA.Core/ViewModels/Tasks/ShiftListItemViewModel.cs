using System;
using MIDALIA.Core.ViewModels.Base;

namespace MIDALIA.Core.ViewModels.Tasks
{
    /// <summary>
    /// A shift that a recurrence can pick, by its number and hours.
    /// </summary>
    public class ShiftListItemViewModel : BindableBase
    {
        private bool isChecked;

        public int Shift { get; set; }

        public TimeSpan StartTime { get; set; }

        public TimeSpan EndTime { get; set; }

        public bool IsChecked { get => isChecked; set => SetProperty(ref isChecked, value); }
    }
}
