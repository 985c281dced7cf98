/*
 * Code-behind for a Xamarin.Forms page whose content is declared in its paired XAML.
 */
using MIDALIA.Api.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MIDALIA.Forms.Views
{
    public partial class EditTaskRecurrencePage : ContentPage
    {
        public EditTaskRecurrencePage()
        {
            // Builds the XAML-declared controls, so they exist only after this call.
            InitializeComponent();
        }
    }
}
