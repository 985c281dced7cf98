/*
 * Code-behind for a Xamarin.Forms page whose PDF viewer hides its "more-options" toolbar item.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MIDALIA.Forms.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChecklistPdfPage : ContentPage
    {
        public ChecklistPdfPage()
        {
            InitializeComponent();
            // Must follow InitializeComponent, which creates the XAML-named PdfViewer this line
            // uses.
            PdfViewer.Toolbar.SetToolbarItemVisibility("more-options", false);
        }
    }
}
