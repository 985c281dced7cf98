/*
 * A Syncfusion popup view whose two commands are bindable properties, so a page can bind its own
 * skip and cancel handlers onto the popup; the constructor only loads the compiled XAML layout.
 */
using System.Windows.Input;
using Syncfusion.XForms.PopupLayout;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MIDALIA.Forms.Controls.Popups
{
    /// <summary>
    /// Asks whether to skip the task: OK runs SubmitButtonCommand, Cancel runs CancelButtonCommand.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SkipTaskPopupView : PopupView
    {
        /// <summary>
        /// Created with no default value, so the command stays null until a page binds or sets it.
        /// </summary>
        public static readonly BindableProperty CancelButtonCommandProperty = BindableProperty.Create(nameof(CancelButtonCommand), typeof(ICommand), typeof(SkipTaskPopupView));

        public static readonly BindableProperty SubmitButtonCommandProperty = BindableProperty.Create(nameof(SubmitButtonCommand), typeof(ICommand), typeof(SkipTaskPopupView));

        public SkipTaskPopupView()
        {
            InitializeComponent();
        }

        public ICommand CancelButtonCommand
        {
            get => (ICommand)GetValue(CancelButtonCommandProperty);
            set => SetValue(CancelButtonCommandProperty, value);
        }

        public ICommand SubmitButtonCommand
        {
            get => (ICommand)GetValue(SubmitButtonCommandProperty);
            set => SetValue(SubmitButtonCommandProperty, value);
        }
    }
}
