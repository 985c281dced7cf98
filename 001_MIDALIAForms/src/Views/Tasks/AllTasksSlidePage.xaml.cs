/*
 * Xamarin.Forms page whose content comes entirely from its XAML, compiled at build time.
 */
using MIDALIA.Core.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MIDALIA.Forms.Views.Tasks {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AllTasksSlidePage : ContentPage {
        public AllTasksSlidePage() {
            // Builds the XAML-declared controls; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
