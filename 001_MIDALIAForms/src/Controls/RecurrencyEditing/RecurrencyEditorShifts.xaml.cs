/*
 * Code-behind for a XAML-compiled content view; its constructor only loads the layout defined in
 * markup.
 */
using Syncfusion.XForms.Buttons;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MIDALIA.Forms.Controls.RecurrencyEditing
{    
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RecurrencyEditorShifts : ContentView
    {
        public RecurrencyEditorShifts()
        {
            // Builds the controls declared in the paired XAML, so it must run before any of them
            // are used.
            InitializeComponent();
        }
    }
}
