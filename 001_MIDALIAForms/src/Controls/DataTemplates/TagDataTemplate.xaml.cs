/*
 * A data template whose content is defined in its companion XAML markup.
 */
using Xamarin.Forms;

namespace MIDALIA.Forms.Controls.DataTemplates
{
    public partial class TagDataTemplate : DataTemplate
    {
        public TagDataTemplate()
        {
            // Applies the XAML-defined template content when the template is constructed.
            InitializeComponent();
        }
    }
}
