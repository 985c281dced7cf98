/*
 * Code-behind for a Xamarin.Forms view whose XAML layout is compiled at build time.
 */
using Syncfusion.XForms.Buttons;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MIDALIA.Forms.Controls.RecurrencyEditing
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RecurrencyDateRange : ContentView
    {
        public RecurrencyDateRange()
        {
            // Builds the XAML-declared children; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
