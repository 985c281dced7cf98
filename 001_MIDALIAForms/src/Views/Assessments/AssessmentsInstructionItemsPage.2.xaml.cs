using MIDALIA.Core.ViewModels.Assessments;
using MIDALIA.Forms.Controls.Buttons;
using MIDALIA.Forms.Views.Base.ListView;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;
using ListView = Syncfusion.ListView.XForms.SfListView;

namespace MIDALIA.Forms.Views.Assessments
{
    public partial class AssessmentsInstructionItemsPage : ContentPage
    {
        /// <summary>
        /// Tile taps and score buttons bind through this page's BindingContext, so it must hold the
        /// view model providing the commands and ColorCalculator.
        /// </summary>
        public AssessmentsInstructionItemsPage()
        {
            InitializeComponent();
        }
    }
}
