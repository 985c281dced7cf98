/*
 * Code-behind for a Xamarin.Forms page whose constructor only builds its XAML-declared content.
 */
using Xamarin.Forms;

namespace MIDALIA.Forms.Views
{
    public partial class AuditSignPage : ContentPage
    {
        public AuditSignPage()
        {
            InitializeComponent();
        }
    }
}
