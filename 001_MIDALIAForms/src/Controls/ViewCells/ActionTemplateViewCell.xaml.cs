using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MIDALIA.Forms.Controls.ViewCells
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ActionTemplateViewCell : ViewCell
    {
        /// <summary>
        /// Runs with the action when its solved mark is tapped; the mark shows only when it is set.
        /// </summary>
        public static readonly BindableProperty ActionSolvedCommandProperty =
            BindableProperty.Create(nameof(ActionSolvedCommand), typeof(ICommand), typeof(ActionTemplateViewCell));

        /// <summary>
        /// Bindings go straight to ActionSolvedCommandProperty, so code added here won't run for
        /// bound values.
        /// </summary>
        public ICommand ActionSolvedCommand
        {
            get { return (ICommand)GetValue(ActionSolvedCommandProperty); }
            set { SetValue(ActionSolvedCommandProperty, value); }
        }

        public ActionTemplateViewCell()
        {
            // XAML-named members stay null until this runs.
            InitializeComponent();
        }
    }
}
