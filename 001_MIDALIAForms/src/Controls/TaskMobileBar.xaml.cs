/*
 * Code-behind for a XAML control; its constructor only loads the markup-defined layout.
 */
using MIDALIA.Core.Converter;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MIDALIA.Forms.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TaskMobileBar
    {
        public TaskMobileBar()
        {
            // Builds the elements declared in XAML; they don't exist before this call.
            InitializeComponent();
        }
    }
}
