/*
 * Exposes bindable properties that a page can bind into this view: a pager label, four per-status
 * task counts, a total, a filter command and the selected status. Each property pairs a static
 * BindableProperty with a CLR wrapper that only calls SetValue or GetValue. Bindings, styles and
 * the wrapper therefore all read and write the same stored value. Every property is registered
 * with a TwoWay default, so values changed inside the view flow back to the bound source.
 */
using MIDALIA.Api.Models.Enumerations;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MIDALIA.Forms.Controls {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StatusFilterControl : ContentView {
        /// <summary>
        /// The default is an empty string rather than null, so reading PagerText before any binding
        /// returns "" instead of null.
        /// </summary>
        public static readonly BindableProperty PagerTextProperty = BindableProperty.Create(
            nameof(PagerText),
            typeof(string),
            typeof(StatusFilterControl),
            string.Empty,
            BindingMode.TwoWay);

        public string PagerText {
            set => SetValue(PagerTextProperty, value);
            get => (string)GetValue(PagerTextProperty);
        }

        /// <summary>
        /// This and the other count properties are typed int with a default of 0. The wrapper casts
        /// the object returned by GetValue back to int.
        /// </summary>
        public static readonly BindableProperty OkTasksAmountProperty = BindableProperty.Create(
            nameof(OkTasksAmount),
            typeof(int),
            typeof(StatusFilterControl),
            0,
            BindingMode.TwoWay);

        public int OkTasksAmount
        {
            set => SetValue(OkTasksAmountProperty, value);
            get => (int)GetValue(OkTasksAmountProperty);
        }

        public static readonly BindableProperty NotOkTasksAmountProperty = BindableProperty.Create(
            nameof(NotOkTasksAmount),
            typeof(int),
            typeof(StatusFilterControl),
            0,
            BindingMode.TwoWay);

        public int NotOkTasksAmount
        {
            set => SetValue(NotOkTasksAmountProperty, value);
            get => (int)GetValue(NotOkTasksAmountProperty);
        }

        public static readonly BindableProperty SkippedTasksAmountProperty = BindableProperty.Create(
            nameof(SkippedTasksAmount),
            typeof(int),
            typeof(StatusFilterControl),
            0,
            BindingMode.TwoWay);

        public int SkippedTasksAmount
        {
            set => SetValue(SkippedTasksAmountProperty, value);
            get => (int)GetValue(SkippedTasksAmountProperty);
        }

        public static readonly BindableProperty TodoTasksAmountProperty = BindableProperty.Create(
            nameof(TodoTasksAmount),
            typeof(int),
            typeof(StatusFilterControl),
            0,
            BindingMode.TwoWay);

        public int TodoTasksAmount
        {
            set => SetValue(TodoTasksAmountProperty, value);
            get => (int)GetValue(TodoTasksAmountProperty);
        }

        /// <summary>
        /// The default is null, so code that invokes FilterCommand must check for null before
        /// calling Execute or CanExecute.
        /// </summary>
        public static readonly BindableProperty FilterCommandProperty = BindableProperty.Create(
            nameof(FilterCommand),
            typeof(System.Windows.Input.ICommand),
            typeof(StatusFilterControl),
            null,
            BindingMode.TwoWay);

        public System.Windows.Input.ICommand FilterCommand
        {
            set => SetValue(FilterCommandProperty, value);
            get => (System.Windows.Input.ICommand)GetValue(FilterCommandProperty);
        }

        /// <summary>
        /// TotalCount is stored on its own, and nothing here keeps it equal to the sum of the four
        /// status counts.
        /// </summary>
        public static readonly BindableProperty TotalCountProperty = BindableProperty.Create(
            nameof(TotalCount),
            typeof(int),
            typeof(StatusFilterControl),
            0,
            BindingMode.TwoWay);

        public int TotalCount
        {
            set => SetValue(TotalCountProperty, value);
            get => (int)GetValue(TotalCountProperty);
        }

        /// <summary>
        /// The property is a nullable TaskStatusEnum with a null default, so its unset state is
        /// distinct from every enum member. The cast to TaskStatusEnum? succeeds on that null.
        /// </summary>
        public static readonly BindableProperty CurrentFilterProperty = BindableProperty.Create(
            nameof(CurrentFilter),
            typeof(TaskStatusEnum?),
            typeof(StatusFilterControl),
            null,
            BindingMode.TwoWay);

        public TaskStatusEnum? CurrentFilter
        {
            set => SetValue(CurrentFilterProperty, value);
            get => (TaskStatusEnum?)GetValue(CurrentFilterProperty);
        }

        public StatusFilterControl() {
            // Builds the child views declared in the companion XAML, which the XamlCompilation
            // attribute compiles ahead of time. This call must run before any named element is
            // accessed.
            InitializeComponent();
        }
    }
}
