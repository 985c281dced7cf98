/*
 * Declares a popup view whose content InitializeComponent builds. The code adds two command
 * properties and the InputText property, for a page to set or bind. Both commands stay null until
 * set.
 */
using System.Windows.Input;
using Syncfusion.XForms.PopupLayout;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MIDALIA.Forms.Controls.Popups
{
    /// <summary>
    /// Takes the reason for skipping all tasks into InputText: OK runs SubmitButtonCommand, Cancel
    /// runs CancelButtonCommand.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SkipAllTasksPopupView : PopupView
    {
        public static readonly BindableProperty CancelButtonCommandProperty = BindableProperty.Create(nameof(CancelButtonCommand), typeof(ICommand), typeof(SkipAllTasksPopupView));

        public static readonly BindableProperty SubmitButtonCommandProperty = BindableProperty.Create(nameof(SubmitButtonCommand), typeof(ICommand), typeof(SkipAllTasksPopupView));

        /// <summary>
        /// Declared two-way by default, so a page that binds InputText without naming a mode gets
        /// values written back to its source. The value starts as null.
        /// </summary>
        public static readonly BindableProperty InputTextProperty = BindableProperty.Create(nameof(InputText), typeof(string), typeof(SkipAllTasksPopupView), null, BindingMode.TwoWay);

        public SkipAllTasksPopupView()
        {
            // The bindable properties are static, so they are registered before this call and may
            // be set before or after it.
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

        public string InputText
        {
            get => (string)GetValue(InputTextProperty);
            set => SetValue(InputTextProperty, value);
        }
    }
}
