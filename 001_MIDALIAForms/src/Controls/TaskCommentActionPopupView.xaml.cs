/*
 * A Syncfusion popup view that holds two commands, one for a new action and one for a new comment,
 * as bindable properties the page can bind; the constructor only loads the compiled XAML.
 */
using System.Windows.Input;
using Syncfusion.XForms.PopupLayout;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MIDALIA.Forms.Controls
{
    /// <summary>
    /// The popup that offers a new action or a new comment on the task.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TaskCommentActionPopupView : PopupView
    {
        /// <summary>
        /// No default, so each command is null until the hosting page binds or sets it.
        /// </summary>
        public static readonly BindableProperty NewActionCommandProperty = BindableProperty.Create(nameof(NewActionCommand), typeof(ICommand), typeof(TaskCommentActionPopupView));

        public static readonly BindableProperty NewCommentCommandProperty = BindableProperty.Create(nameof(NewCommentCommand), typeof(ICommand), typeof(TaskCommentActionPopupView));

        public TaskCommentActionPopupView()
        {
            InitializeComponent();
        }

        public ICommand NewActionCommand
        {
            get => (ICommand)GetValue(NewActionCommandProperty);
            set => SetValue(NewActionCommandProperty, value);
        }

        public ICommand NewCommentCommand
        {
            get => (ICommand)GetValue(NewCommentCommandProperty);
            set => SetValue(NewCommentCommandProperty, value);
        }
    }
}
