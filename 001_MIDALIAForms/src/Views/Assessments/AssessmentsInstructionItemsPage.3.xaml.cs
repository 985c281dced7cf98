using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MIDALIA.Forms.Views.Assessments
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [XamlFilePath("Views/Assessments/AssessmentsInstructionItemsPage.xaml")]
    public partial class AssessmentsInstructionItemsPage : ContentPage
    {
        public AssessmentsInstructionItemsPage()
        {
            // Builds the controls declared in the markup file; named elements are unset until this
            // call returns.
            InitializeComponent();
        }

        /// <summary>
        /// Runs each time the page comes into view, not only once after construction.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
        }
    }
}
