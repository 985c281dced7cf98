/*
 * Phone page that sizes its app bar row from the page's allocated height and, once bound to a
 * ChecklistTemplatesViewModel, relays its appearing and disappearing events to that view model and
 * initializes it.
 */
using MIDALIA.Core.Classes;
using MIDALIA.Core.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MIDALIA.Forms.PhoneViews.Checklists
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MoblieChecklistTemplatesPage : ContentPage
    {
        public MoblieChecklistTemplatesPage()
        {
            InitializeComponent();
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);

            // Acts only when the size differs from the values stored in the shared DeviceSettings,
            // which this page updates; the row becomes a tenth of the height, so 800 gives 80.
            if (DeviceSettings.ScreenWidth != width || DeviceSettings.ScreenHeight != height)
            {
                DeviceSettings.ScreenHeight = height;
                DeviceSettings.ScreenWidth = width;
                AppBarRow.Height = height * 0.1;
            }
        }

        protected override void OnBindingContextChanged()
        {
            if (BindingContext is ChecklistTemplatesViewModel viewModel)
            {
                Appearing += viewModel.OnAppearing;
                Disappearing += viewModel.OnDisappearing;

                // Runs each time a matching view model becomes the binding context.
                viewModel.Init();
            }

            base.OnBindingContextChanged();
        }
    }
}
