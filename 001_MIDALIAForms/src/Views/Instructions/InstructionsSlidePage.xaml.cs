/*
 * Code-behind for a XAML content page whose only work is building its declared markup when the
 * page is constructed.
 */
using Autofac;
using MIDALIA.Api.Models.Enumerations;
using MIDALIA.Core.Classes;
using MIDALIA.Core.ViewModels;
using MIDALIA.Forms.Classes;
using MIDALIA.Forms.Controls;
using MIDALIA.Forms.Controls.Buttons;
using PanCardView;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static Xamarin.Forms.Element;

namespace MIDALIA.Forms.Views.Instructions
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InstructionsSlidePage : ContentPage
    {
        public InstructionsSlidePage()
        {
            // Builds the controls declared in the page's compiled XAML; any named elements stay
            // null until this call runs.
            InitializeComponent();
        }
    }
}
