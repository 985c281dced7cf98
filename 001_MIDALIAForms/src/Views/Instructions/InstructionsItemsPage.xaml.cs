using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using MIDALIA.Forms.Helpers;
using MIDALIA.Core.Events;
using MIDALIA.Forms.ViewModels.Pages.Instructions;
using MIDALIA.Forms.Controls.SfTreeView;
using MIDALIA.Core.Models.Instructions;

namespace MIDALIA.Forms.Views.Instructions
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [DesignTimeVisible(false)]
    public partial class InstructionsItemsPage : ContentPage
    {
        public InstructionsItemsPage()
        {
            // Builds the XAML-defined view; named elements stay null until this call returns.
            InitializeComponent();
        }
    }
}
