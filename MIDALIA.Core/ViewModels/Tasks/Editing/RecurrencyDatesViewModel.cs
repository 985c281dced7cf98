/*
 * StartDate and EndDate clamp each other in their setters, drop the time of day, and raise the
 * other bound's notice so the date pickers follow. Load copies a stored rule into the fields, and
 * Apply writes the dates back into a rule.
 */
using System;
using System.Windows.Input;
using MIDALIA.Api.Models.Tasks;
using MIDALIA.Core.ViewModels.Base;
using Xamarin.Forms;

namespace MIDALIA.Core.ViewModels.Tasks.Editing
{
    /// <summary>
    /// From when to when a task recurs, or forever. The start cannot be after the end, nor the end
    /// before the start (or before today while there is no start).
    /// </summary>
    public class RecurrencyDatesViewModel : BindableBase
    {
        public static readonly DateTime LatestDate = new DateTime(2100, 12, 31);

        private bool forever;
        private DateTime? startDate;
        private DateTime? endDate;

        public RecurrencyDatesViewModel()
        {
            ClearStartDateCommand = new Command(() => StartDate = null);
            ClearEndDateCommand = new Command(() => EndDate = null);
        }

        public bool Forever { get => forever; set => SetProperty(ref forever, value); }

        public DateTime? StartDate
        {
            get => startDate;
            set
            {
                // With an end of 10 March, a start set to 15 March becomes 10 March; a null value
                // compares as false and clears the start.
                if (value > MaximumStartDate)
                    value = MaximumStartDate;
                if (SetProperty(ref startDate, value?.Date))
                    OnPropertyChanged(nameof(MinimumEndDate));
            }
        }

        public DateTime? EndDate
        {
            get => endDate;
            set
            {
                // With no start, an end earlier than today is raised to today.
                if (value < MinimumEndDate)
                    value = MinimumEndDate;
                if (SetProperty(ref endDate, value?.Date))
                    OnPropertyChanged(nameof(MaximumStartDate));
            }
        }

        public DateTime MaximumStartDate => EndDate ?? LatestDate;

        public DateTime MinimumEndDate => StartDate ?? DateTime.Today;

        public ICommand ClearStartDateCommand { get; }

        public ICommand ClearEndDateCommand { get; }

        public void Load(TaskRecurrency recurrency)
        {
            Forever = recurrency.Forever;
            // The fields are set directly, so stored dates are neither clamped nor stripped of
            // their time, and no notices are raised for them.
            startDate = recurrency.StartDate;
            endDate = recurrency.EndDate;
        }

        public void Apply(TaskRecurrency recurrency)
        {
            recurrency.Forever = Forever;
            recurrency.StartDate = StartDate;
            // Forever drops the end date but keeps the start date.
            recurrency.EndDate = Forever ? null : EndDate;
        }
    }
}
