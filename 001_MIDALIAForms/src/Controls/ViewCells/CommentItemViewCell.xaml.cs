/*
 * A Xamarin.Forms list cell whose layout comes entirely from its XAML, compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using MIDALIA.Api.Models.Tasks;

namespace MIDALIA.Forms.Controls.ViewCells
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CommentItemViewCell : ViewCell
    {
        public CommentItemViewCell()
        {
            // Builds the XAML-defined content; without this call the cell would stay empty.
            InitializeComponent();
        }
    }
}
