/*
 * A list cell whose layout is declared in its XAML, which is compiled at build time.
 */
using MIDALIA.Api.Models.SiteBlogs;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MIDALIA.Forms.Controls.ViewCells.Feed
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FactoryUpdatesViewCell : ViewCell
    {
        public FactoryUpdatesViewCell()
        {
            // Builds the XAML-declared content; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
