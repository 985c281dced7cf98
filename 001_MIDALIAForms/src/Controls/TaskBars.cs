/*
 * Holds report items by task status and exposes one item per status plus their total. The status
 * items are computed on each read, so the ReportItems change callback raises PropertyChanged for
 * every derived property. Those raises happen only when the whole list is replaced, not when items
 * inside it change. A lookup of a missing status yields a fresh zero item rather than null.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using MIDALIA.Api.Models.Enumerations;
using MIDALIA.Core.Models.Tasks;
using Xamarin.Forms;

namespace MIDALIA.Forms.Controls
{
    /// <summary>
    /// The base of a task bar (TaskMobileBar): splits ReportItems by status into the done, failed,
    /// skipped and to-do counts and their total, which the bar shows; a tap runs TapCommand with
    /// TapCommandParamater.
    /// </summary>
    public class TaskBars : ContentView
    {
        public static readonly BindableProperty ReportItemsProperty = BindableProperty.Create(nameof(ReportItems), typeof(List<TaskOverviewReportItemModel>), typeof(TaskBars),
            propertyChanged: OnReportItemsChanged);

        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(TaskBars));

        public static readonly BindableProperty BarIsVisibleProperty = BindableProperty.Create(nameof(BarIsVisible), typeof(bool), typeof(TaskBars), true);

        public static readonly BindableProperty TapCommandProperty = BindableProperty.Create(nameof(TapCommand), typeof(ICommand), typeof(TaskBars));

        public static readonly BindableProperty TapCommandParamaterProperty = BindableProperty.Create(nameof(TapCommandParamater), typeof(object), typeof(TaskBars));

        public static readonly BindableProperty EmptyColorProperty = BindableProperty.Create(nameof(EmptyColor), typeof(Color), typeof(TaskBars), Color.Default);

        public List<TaskOverviewReportItemModel> ReportItems
        {
            get => (List<TaskOverviewReportItemModel>)GetValue(ReportItemsProperty);
            set => SetValue(ReportItemsProperty, value);
        }

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        public bool BarIsVisible
        {
            get => (bool)GetValue(BarIsVisibleProperty);
            set => SetValue(BarIsVisibleProperty, value);
        }

        public ICommand TapCommand
        {
            get => (ICommand)GetValue(TapCommandProperty);
            set => SetValue(TapCommandProperty, value);
        }

        public object TapCommandParamater
        {
            get => GetValue(TapCommandParamaterProperty);
            set => SetValue(TapCommandParamaterProperty, value);
        }

        public Color EmptyColor
        {
            get => (Color)GetValue(EmptyColorProperty);
            set => SetValue(EmptyColorProperty, value);
        }

        public TaskOverviewReportItemModel OkReport => GetReport(TaskStatusEnum.Completed);

        public TaskOverviewReportItemModel NotOkReport => GetReport(TaskStatusEnum.Failed);

        public TaskOverviewReportItemModel SkippedReport => GetReport(TaskStatusEnum.Skipped);

        public TaskOverviewReportItemModel TodoReport => GetReport(TaskStatusEnum.NotStarted);

        /// <summary>
        /// Sums NrOfItems over every item, whatever its status, and gives 0 for a null list; with
        /// counts 3, 1 and 2 it is 6.
        /// </summary>
        public int TotalTaskAmount => ReportItems?.Sum(x => x.NrOfItems) ?? 0;

        /// <summary>
        /// The item of the status, or an empty one (0 tasks) when there is none.
        /// </summary>
        private TaskOverviewReportItemModel GetReport(TaskStatusEnum status)
        {
            // FirstOrDefault takes the first item with the status, so later items with the same
            // status count in TotalTaskAmount but not in that status's item. A missing status
            // gives a new item on each read, never the same instance.
            return ReportItems?.FirstOrDefault(x => x.TaskStatus == status) ?? new TaskOverviewReportItemModel { TaskStatus = status };
        }

        private static void OnReportItemsChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var bars = (TaskBars)bindable;
            // Raised by hand because the derived properties have no bindable property of their own
            // to notify.
            bars.OnPropertyChanged(nameof(OkReport));
            bars.OnPropertyChanged(nameof(NotOkReport));
            bars.OnPropertyChanged(nameof(SkippedReport));
            bars.OnPropertyChanged(nameof(TodoReport));
            bars.OnPropertyChanged(nameof(TotalTaskAmount));
        }
    }
}
