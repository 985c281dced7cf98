using Autofac;
using MIDALIA.Core.Interfaces.Utils;
using MIDALIA.Core.ViewModels.AllTasks;
using Syncfusion.SfPullToRefresh.XForms;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MIDALIA.Core.ViewModels;

namespace MIDALIA.Forms.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AllTasksPage : ContentPage, IViewResizer
    {
        /// <summary>
        /// Parameterless constructor; the page declares IViewResizer, yet no resize member appears
        /// in this file.
        /// </summary>
        public AllTasksPage()
        {
            // Must run first, since it builds the XAML-named controls before anything can use
            // them.
            InitializeComponent();
        }
    }
}
