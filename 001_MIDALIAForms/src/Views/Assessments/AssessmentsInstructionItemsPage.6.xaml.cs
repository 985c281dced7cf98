using MIDALIA.Core.ViewModels.Assessments;
using Syncfusion.ListView.XForms;
using Xamarin.Forms;

namespace MIDALIA.Forms.Views.Assessments
{
    public partial class AssessmentsInstructionItemsPage : ContentPage
    {
        public AssessmentsInstructionItemsPage()
        {
            // Builds the XAML tree; bindings referencing the named Page resolve afterward.
            InitializeComponent();
        }
    }
}
