using MIDALIA.Core.Models.Assessments;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace MIDALIA.Forms.Views.Assessments
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AssessmentsInstructionItemsPage : ContentPage
    {
        /// <summary>
        /// No BindingContext is set here, so the list stays empty until a caller assigns one
        /// exposing Scores.
        /// </summary>
        public AssessmentsInstructionItemsPage()
        {
            // Builds the compiled XAML tree.
            InitializeComponent();
        }
    }
}
