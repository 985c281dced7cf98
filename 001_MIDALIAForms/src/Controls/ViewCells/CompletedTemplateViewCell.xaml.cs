/*
 * A Xamarin.Forms list cell whose layout comes from its paired XAML, compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Internals;

namespace MIDALIA.Forms.Controls.ViewCells
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CompletedTemplateViewCell : ViewCell
    {
        public CompletedTemplateViewCell()
        {
            // Builds the XAML-defined content; without it the cell has no view.
            InitializeComponent();
        }
    }
}
