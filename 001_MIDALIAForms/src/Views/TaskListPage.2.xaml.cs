using MIDALIA.Api.Models.Enumerations;
using MIDALIA.Core.Enumerations;
using MIDALIA.Core.Helpers;
using MIDALIA.Core.Interfaces.Repositories;
using MIDALIA.Core.Interfaces.Utils;
using MIDALIA.Core.ViewModels;
using MIDALIA.Forms.Controls;
using MIDALIA.Forms.Controls.Partial;
using MIDALIA.Forms.Controls.ViewCells;
using MIDALIA.Forms.Helpers;
using MIDALIA.Forms.Helpers.Extensions;
using MIDALIA.Forms.Views.TaskPages;
using Syncfusion.ListView.XForms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Button = Syncfusion.XForms.Buttons.SfButton;

namespace MIDALIA.Forms.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TaskListPage : ContentPage, IViewResizer
    {
        public TaskListPage()
        {
            this.InitializeComponent();
            
            // The busy indicator is switched on from construction, so the page shows as loading
            // until something else clears it.
            IsBusyView.SetIsBusy(true);

            // These two settings repeat the values set on the root element in the XAML, so change
            // both places together.
            NavigationPage.SetHasNavigationBar(this, false);
            NavigationPage.SetHasBackButton(this, true);
        }
    }
}
