using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using MIDALIA.Api.Models.Enumerations;
using MIDALIA.Core.Models.Tasks;
using Xamarin.Forms;

namespace MIDALIA.Forms.Controls
{
    /// <summary>
    /// A bar of a period's tasks: ReportItems split by status into the ok, not ok, skipped and to
    /// do parts, with the total; a tap runs TapCommand with TapCommandParamater.
    /// </summary>
    public class TaskBars : ContentView
    {
        public static readonly BindableProperty ReportItemsProperty = BindableProperty.Create(nameof(ReportItems), typeof(List<TaskOverviewReportItemModel>), typeof(TaskBars),
            propertyChanged: (b, o, n) => ((TaskBars)b).OnReportItemsChanged());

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

        public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }

        public bool BarIsVisible { get => (bool)GetValue(BarIsVisibleProperty); set => SetValue(BarIsVisibleProperty, value); }

        public ICommand TapCommand { get => (ICommand)GetValue(TapCommandProperty); set => SetValue(TapCommandProperty, value); }

        public object TapCommandParamater { get => GetValue(TapCommandParamaterProperty); set => SetValue(TapCommandParamaterProperty, value); }

        public Color EmptyColor { get => (Color)GetValue(EmptyColorProperty); set => SetValue(EmptyColorProperty, value); }

        public TaskOverviewReportItemModel OkReport => Report(TaskStatusEnum.Ok);

        public TaskOverviewReportItemModel NotOkReport => Report(TaskStatusEnum.NotOk);

        public TaskOverviewReportItemModel SkippedReport => Report(TaskStatusEnum.Skipped);

        public TaskOverviewReportItemModel TodoReport => Report(TaskStatusEnum.Todo);

        public int TotalTaskAmount => ReportItems?.Sum(r => r.NrOfItems) ?? 0;

        private TaskOverviewReportItemModel Report(TaskStatusEnum status) =>
            ReportItems?.FirstOrDefault(r => r.TaskStatus == status) ?? new TaskOverviewReportItemModel { TaskStatus = status };

        private void OnReportItemsChanged()
        {
            OnPropertyChanged(nameof(OkReport));
            OnPropertyChanged(nameof(NotOkReport));
            OnPropertyChanged(nameof(SkippedReport));
            OnPropertyChanged(nameof(TodoReport));
            OnPropertyChanged(nameof(TotalTaskAmount));
        }
    }
}
