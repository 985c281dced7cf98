/*
 * Code-behind for a Xamarin.Forms page whose whole interface comes from its compiled XAML markup.
 */
using MIDALIA.Forms.Classes;
using PanCardView;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MIDALIA.Forms.Views.Step
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StepsPage : ContentPage
    {
        public StepsPage()
        {
            // Builds the controls declared in XAML; named elements stay null until this call runs.
            InitializeComponent();
        }
    }
}
