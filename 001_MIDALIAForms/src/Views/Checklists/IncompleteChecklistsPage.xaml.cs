/*
 * Code-behind for a Xamarin.Forms page whose content comes entirely from its XAML markup.
 */
using MIDALIA.Forms.Classes;
using MIDALIA.Core.Models.Checklists;
using MIDALIA.Core.ViewModels.Checklists;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MIDALIA.Forms.Views.Checklists
{
    public partial class IncompleteChecklistsPage : ContentPage
    {
        public IncompleteChecklistsPage()
        {
            // Builds the page from its XAML; named elements exist only after this call.
            InitializeComponent();
        }
    }
}
