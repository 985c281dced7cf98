/*
 * Builds the core container with NavigationService registered as the one shared
 * INavigationService, shows a startup page, and once the app starts has that service make the
 * login view model the root page.
 */
using Autofac;
using MIDALIA.Core.Interfaces;
using MIDALIA.Core.ViewModels;
using MIDALIA.Forms.Services;
using MIDALIA.Forms.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MIDALIA.Forms
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class App : Application
    {
        public App()
        {
            InitializeComponent();
            // Runs before OnStart, which resolves from this container.
            MIDALIA.Core.App.Build(builder => builder.RegisterType<NavigationService>().As<INavigationService>().SingleInstance());
            MainPage = new StartupPage();
        }

        /// <summary>
        /// The startup page shows until the login page is ready.
        /// </summary>
        protected override async void OnStart()
        {
            await MIDALIA.Core.App.Container.Resolve<INavigationService>().SetRootAsync<LoginViewModel>();
        }
    }
}
