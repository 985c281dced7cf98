using MIDALIA.Api.Extensions;
using MIDALIA.Api.Models;
using MIDALIA.Api.Models.Enumerations;
using MIDALIA.Core.Interfaces.Handlers;
using MIDALIA.Core.Interfaces.Network;
using MIDALIA.Core.Interfaces.Services.Integrations;
using MIDALIA.Core.Interfaces.Utils;
using MIDALIA.Core.Models.Tasks;
using MIDALIA.Core.ViewModels;
using MIDALIA.Forms.Controls;
using Syncfusion.XForms.Buttons;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MIDALIA.Forms.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TaskListPage : ContentPage, IViewResizer
    {
        #region IViewResizer

        public void ExecuteOnResizing()
        {
            UpdateSize();
        }
        #endregion

        #region Private methods

        private void UpdateSize()
        {
            // Height stays -1 until the first layout pass, so this check skips the headers until
            // the filter bar has been measured.
            if (FilterControl.Height >= 0)
            {
                // Each header is an empty spacer as tall as the filter bar, so the first rows of
                // both list views start below it.
                linearListView.HeaderTemplate = new DataTemplate(() => { return new ContentView() { HeightRequest = FilterControl.Height }; });
                gridListView.HeaderTemplate = new DataTemplate(() => { return new ContentView() { HeightRequest = FilterControl.Height }; });
            }
        }
        #endregion
    }
}
