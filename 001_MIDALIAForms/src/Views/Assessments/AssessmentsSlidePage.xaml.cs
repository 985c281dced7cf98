/*
 * Code-behind for a Xamarin.Forms page whose layout is declared in its XAML, compiled at build
 * time; the class adds no logic of its own.
 */
using MIDALIA.Api.Models.Assessments;
using MIDALIA.Core.Helpers;
using MIDALIA.Core.Models;
using MIDALIA.Core.Models.Assessments;
using MIDALIA.Forms.Controls;
using MIDALIA.Forms.Controls.Buttons;
using Syncfusion.XForms.Border;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MIDALIA.Forms.Views.Assessments
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AssessmentsSlidePage : ContentPage
    {
        public AssessmentsSlidePage()
        {
            // Builds the controls declared in the XAML; without this call the page has no content.
            InitializeComponent();
        }
    }
}
