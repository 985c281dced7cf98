/*
 * Code-behind for a Xamarin.Forms list cell whose layout comes from compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MIDALIA.Forms.Controls.ViewCells
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CompletedAssessmentItemViewCell : ViewCell
    {
        public CompletedAssessmentItemViewCell()
        {
            // Builds the XAML-defined content; named XAML elements stay null until this runs.
            InitializeComponent();
        }
    }
}
