/*
 * Xamarin.Forms startup page with no logic of its own; its content comes from the compiled XAML.
 */
using MIDALIA.Api.Models.Authentication;
using MIDALIA.Forms.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Autofac;

namespace MIDALIA.Forms.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StartupPage : ContentPage
    {

        public StartupPage()
        {
            // Builds the XAML-declared controls; without this call the page renders empty.
            InitializeComponent();
        }
    }
}
