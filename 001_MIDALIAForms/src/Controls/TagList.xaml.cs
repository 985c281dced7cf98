/*
 * Flex layout control whose children and styling come from its compiled XAML markup.
 */
using MIDALIA.Forms.Controls.DataTemplates;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MIDALIA.Forms.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TagList : FlexLayout
    {
        public TagList()
        {
            // Builds the XAML-declared content; without this call the layout stays empty.
            InitializeComponent();
        }
    }
}
