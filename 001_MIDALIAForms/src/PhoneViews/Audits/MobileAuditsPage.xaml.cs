/*
 * Compiled XAML phone page that takes an AuditViewModel binding context, routes its appearing and
 * disappearing events to the view model, and initializes it.
 */
using MIDALIA.Core.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MIDALIA.Forms.PhoneViews.Audits
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MobileAuditsPage : ContentPage
    {
        public MobileAuditsPage()
        {
            InitializeComponent();
        }

        protected override void OnBindingContextChanged()
        {
            // A null context or one of any other type skips both wiring and initialization.
            if (BindingContext is AuditViewModel viewModel)
            {
                Appearing += viewModel.OnAppearing;
                Disappearing += viewModel.OnDisappearing;

                // Init runs only after the handlers are attached.
                viewModel.Init();
            }

            base.OnBindingContextChanged();
        }
    }
}
