using MIDALIA.Api.Models;
using MIDALIA.Forms.Controls.TaskProperties;
using MIDALIA.Forms.Methods;
using MIDALIA.Forms.Models.Methods;
using PanCardView;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MIDALIA.Forms.PhoneViews.Tasks
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MobileTaskSlidePage : ContentPage
    {
        public MobileTaskSlidePage()
        {
            // Builds the compiled layout; PropertyPopupList stays null until this call has run.
            InitializeComponent();
        }
    }
}
