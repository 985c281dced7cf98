using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using MIDALIA.Api.Models;
using MIDALIA.Core.Interfaces.Utils;
using Xamarin.CommunityToolkit.Markup;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Application = Xamarin.Forms.Application;
using Task = System.Threading.Tasks.Task;
using Label = Xamarin.Forms.Label;
using MediaManager;
using Autofac;
using ZXing.Net.Mobile.Forms;
using Syncfusion.SfBusyIndicator.XForms;
using System.Net.Http;
using Xamarin.CommunityToolkit.UI.Views;

namespace MIDALIA.Forms.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TaskListPage : ContentPage, IViewResizer
    {
        /// <summary>
        /// Page whose layout is declared in its XAML file and compiled ahead of time by the
        /// XamlCompilation attribute, so markup errors show up at build time rather than when the
        /// page loads.
        /// </summary>
        public TaskListPage()
        {
            // Must run before any XAML-named element is touched, because it creates those elements
            // and assigns their fields.
            InitializeComponent();
        }
    }
}
