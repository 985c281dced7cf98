using MIDALIA.Api;
using MIDALIA.Api.Models;
using Xamarin.CommunityToolkit.UI.Views.Options;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MIDALIA.Forms.Views.Actions
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ActionReportActionsPage : ContentPage
    {
        public ActionReportActionsPage()
        {
            // Creates the XAML-declared controls; named fields stay null until this runs.
            InitializeComponent();
        }
    }
}
