/*
 * Backs one property tile's popup. The constructor takes the current value as the starting entry
 * and, for planned-time properties, as the starting minutes. It then builds the commands: the
 * stopwatch commands update TimerStarted, TimerPaused and PopupTimeTaken, and the popup's clock
 * calls Tick to refresh the label. Submit formats the entry by value type, checks numbers against
 * the bounds, sends the value with the task id, and closes the popup only when that succeeds. The
 * Stopwatch is the one piece of state the timer commands and TimerLabelText share.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;
using MIDALIA.Api.Models.Enumerations;
using MIDALIA.Core.ApiHandlers;
using MIDALIA.Core.Extensions;
using Xamarin.Forms;

namespace MIDALIA.Core.Models.Tasks.Properties
{
    /// <summary>
    /// Entering a task property's value in the property popup: a number is kept within the
    /// property's minimum and maximum, and a planned-time property's minutes are measured with the
    /// stopwatch (start, pause, stop) or typed in. Save stores the value on the server.
    /// </summary>
    public class BaseTaskPropertyEditViewModel : INotifyPropertyChanged
    {
        private readonly ApiClient api;
        private readonly int taskId;
        /// <summary>
        /// This single stopwatch is shared by every timer command and by TimerLabelText. It keeps
        /// its elapsed time after Stop.
        /// </summary>
        private readonly Stopwatch stopwatch = new Stopwatch();
        private object entry;
        private TimeSpan timeEntry;
        private bool hasError;
        private string errorMessage;
        private decimal? popupTimeTaken;
        private bool timerStarted;
        private bool timerPaused;

        public BaseTaskPropertyEditViewModel(ApiClient api, int taskId, TaskPropertyModel property, Action close)
        {
            this.api = api;
            this.taskId = taskId;
            Property = property;
            // Entry starts as the displayed string, not as a typed value.
            entry = property.PropertyValueDisplay;
            // The minutes are parsed with the invariant culture, so "12.5" gives 12.5 on any
            // device; text that does not parse leaves PopupTimeTaken null.
            if (property.IsPlannedTimeProperty && decimal.TryParse(property.PropertyValueDisplay, NumberStyles.Number, CultureInfo.InvariantCulture, out var minutes))
                popupTimeTaken = minutes;
            ClosePopupCommand = new Command(close);
            // The popup closes only when SubmitAsync returns true, so after a range error or a
            // connection error it stays open and shows ErrorMessage.
            SubmitPopupCommand = new Command(async () =>
            {
                if (await SubmitAsync())
                    close();
            });
            StartTimerCommand = new Command(() =>
            {
                // Restart sets the elapsed time back to zero, so pressing start again throws away
                // the time measured so far.
                stopwatch.Restart();
                TimerStarted = true;
                TimerPaused = false;
            });
            PauseTimerCommand = new Command(() =>
            {
                // This one command toggles between pausing and resuming. Start carries on from the
                // elapsed time already measured instead of resetting it.
                if (stopwatch.IsRunning)
                    stopwatch.Stop();
                else
                    stopwatch.Start();
                TimerPaused = !stopwatch.IsRunning;
            });
            StopTimerCommand = new Command(() =>
            {
                stopwatch.Stop();
                TimerStarted = false;
                TimerPaused = false;
                // The minutes are rounded to two decimals, so 90 seconds becomes 1.5 and 100
                // seconds becomes 1.67. The label keeps showing the stopped time because Elapsed
                // stays.
                PopupTimeTaken = (decimal)Math.Round(stopwatch.Elapsed.TotalMinutes, 2);
            });
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public TaskPropertyModel Property { get; }

        /// <summary>
        /// Set raises PropertyChanged on every assignment, even when the new value equals the old
        /// one.
        /// </summary>
        public object Entry { get => entry; set => Set(ref entry, value); }

        public TimeSpan TimeEntry { get => timeEntry; set => Set(ref timeEntry, value); }

        public bool HasError { get => hasError; set => Set(ref hasError, value); }

        public string ErrorMessage { get => errorMessage; set => Set(ref errorMessage, value); }

        public bool IsMinVisible => Property.Source.Min.HasValue;

        public decimal? MinValue => Property.Source.Min;

        public bool IsMaxVisible => Property.Source.Max.HasValue;

        public decimal? MaxValue => Property.Source.Max;

        /// <summary>
        /// The minutes a planned-time property took.
        /// </summary>
        public decimal? PopupTimeTaken { get => popupTimeTaken; set => Set(ref popupTimeTaken, value); }

        /// <summary>
        /// TimerLabelText is raised as well, so the label refreshes whenever the timer starts,
        /// pauses or stops.
        /// </summary>
        public bool TimerStarted { get => timerStarted; set { Set(ref timerStarted, value); OnPropertyChanged(nameof(TimerLabelText)); } }

        public bool TimerPaused { get => timerPaused; set { Set(ref timerPaused, value); OnPropertyChanged(nameof(TimerLabelText)); } }

        /// <summary>
        /// The time the stopwatch has measured, as mm:ss.
        /// </summary>
        public string TimerLabelText => stopwatch.Elapsed.ToString(@"mm\:ss");

        /// <summary>
        /// Shows the stopwatch's time anew while it runs: the popup's clock calls it every second.
        /// </summary>
        public void Tick()
        {
            if (stopwatch.IsRunning)
                OnPropertyChanged(nameof(TimerLabelText));
        }

        public ICommand ClosePopupCommand { get; }

        public ICommand SubmitPopupCommand { get; }

        public ICommand StartTimerCommand { get; }

        public ICommand PauseTimerCommand { get; }

        public ICommand StopTimerCommand { get; }

        /// <summary>
        /// Stores the value; a number outside the minimum and maximum gives the error instead.
        /// </summary>
        private async Task<bool> SubmitAsync()
        {
            // Planned-time properties always send PopupTimeTaken, whatever the entry shows.
            // Otherwise the text depends on the type: a date gives "dd-MM-yyyy"; a date and time
            // adds TimeEntry to the date; a time of 1 hour 5 minutes gives "01:05"; anything else
            // is converted with the invariant culture, so 2.5 becomes "2.5". If Entry is not a
            // DateTime, the Date and DateTime cases give null.
            var value = Property.IsPlannedTimeProperty ? PopupTimeTaken?.ToString(CultureInfo.InvariantCulture) : Property.ValueType switch
            {
                PropertyValueTypeEnum.Date => (Entry as DateTime?)?.ToString("dd-MM-yyyy"),
                PropertyValueTypeEnum.DateTime => (Entry as DateTime?)?.Add(TimeEntry).ToString("dd-MM-yyyy HH:mm"),
                PropertyValueTypeEnum.Time => TimeEntry.ToString(@"hh\:mm"),
                _ => Convert.ToString(Entry, CultureInfo.InvariantCulture)
            };
            // The check applies only to Integer and Decimal values that parse. A missing bound is
            // null, and comparing a number with null is false, so that side never fails; with
            // minimum 0 and maximum 10, a value of 12 is rejected.
            if ((Property.ValueType == PropertyValueTypeEnum.Integer || Property.ValueType == PropertyValueTypeEnum.Decimal)
                && decimal.TryParse(value, NumberStyles.Number, CultureInfo.InvariantCulture, out var number)
                && (number < MinValue || number > MaxValue))
            {
                // The translated text is a format string that takes the minimum as {0} and the
                // maximum as {1}.
                ErrorMessage = string.Format("TASK_PROPERTY_OUT_OF_RANGE".GetValueFromDictionary(), MinValue, MaxValue);
                HasError = true;
                return false;
            }
            HasError = false;
            try
            {
                // The source is updated before the call because the call sends that object. The
                // tile's displayed value changes only after the server call returns.
                Property.Source.Value = value;
                await api.SetTaskPropertyAsync(taskId, Property.Source);
                Property.PropertyValueDisplay = value;
                return true;
            }
            catch (HttpRequestException)
            {
                ErrorMessage = "BASE_TEXT_CONNECTION_ERROR".GetValueFromDictionary();
                HasError = true;
                return false;
            }
        }

        private void Set<T>(ref T field, T value, [CallerMemberName] string name = null)
        {
            field = value;
            OnPropertyChanged(name);
        }

        private void OnPropertyChanged(string name) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
    }
}
