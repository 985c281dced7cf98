using MIDALIA.Api.Models;
using Newtonsoft.Json;
using Syncfusion.DataSource;
using Syncfusion.SfPopupLayout.XForms;
using Xamarin.CommunityToolkit.Markup;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace MIDALIA.Forms.Views
{
    public partial class TaskInfoPage : ContentPage
    {
        public TaskInfoPage()
        {
            // Builds the controls declared in XAML; named elements stay null until then.
            InitializeComponent();
        }
    }
}
