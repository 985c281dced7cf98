/*
 * Code-behind for a Xamarin.Forms page whose constructor only builds its XAML-defined layout.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MIDALIA.Forms.Views.Assessments
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AssessmentSignPage : ContentPage
    {
        public AssessmentSignPage()
        {
            // Creates the controls declared in the page's XAML, which is compiled at build time.
            InitializeComponent();
        }
    }
}
