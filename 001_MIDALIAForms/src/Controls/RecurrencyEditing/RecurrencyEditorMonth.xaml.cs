/*
 * Code-behind for a build-time-compiled XAML view; it adds no logic of its own.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MIDALIA.Forms.Controls.RecurrencyEditing
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RecurrencyEditorMonth : ContentView
    {
        public RecurrencyEditorMonth()
        {
            // Builds the XAML-declared children; without this call the view stays empty.
            InitializeComponent();
        }
    }
}
