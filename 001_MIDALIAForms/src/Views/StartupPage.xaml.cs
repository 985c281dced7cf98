using MIDALIA.Api.Interactions;
using MIDALIA.Api.Models.Authentication;
using MIDALIA.Forms.Interactions;
using MIDALIA.Api.Models.Onboarding;
using MIDALIA.Forms.Services;
using MIDALIA.Forms.ViewModels;
using MIDALIA.Api.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MIDALIA.Forms.Services.Abstractions;
using Autofac;

namespace MIDALIA.Forms.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StartupPage : ContentPage
    {

        public StartupPage()
        {
            // Must run first in the constructor; it builds the logo layout from the XAML, with
            // navigation bar and back button hidden.
            InitializeComponent();
        }
    }
}
