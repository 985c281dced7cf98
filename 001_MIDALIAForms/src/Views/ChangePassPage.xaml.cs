/*
 * Xamarin.Forms page whose layout is built from its compiled XAML markup.
 */
using MIDALIA.Core.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MIDALIA.Forms.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]

    public partial class ChangePassPage : ContentPage
    {
        public ChangePassPage()
        {
            // Builds the XAML-defined controls, so code touching named elements must run after
            // this.
            InitializeComponent();
        }
	}
}
