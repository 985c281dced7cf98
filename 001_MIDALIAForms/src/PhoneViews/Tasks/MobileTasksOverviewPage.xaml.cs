/*
 * Phone page that, once given a TaskViewModel as binding context, passes its appearing and
 * disappearing events to that view model and initializes it.
 */
using MIDALIA.Core.ViewModels;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MIDALIA.Forms.PhoneViews.Tasks
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MobileTasksOverviewPage : ContentPage
    {
        public MobileTasksOverviewPage()
        {
            InitializeComponent();
        }

        protected override void OnBindingContextChanged()
        {
            if (BindingContext is TaskViewModel viewModel)
            {
                // Any binding context that is not a TaskViewModel gets no event wiring and no Init
                // call.
                Appearing += viewModel.OnAppearing;
                Disappearing += viewModel.OnDisappearing;
                viewModel.Init();
            }

            base.OnBindingContextChanged();
        }
    }
}
