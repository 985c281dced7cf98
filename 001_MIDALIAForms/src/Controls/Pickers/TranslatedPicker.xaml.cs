/*
 * Xamarin.Forms Picker subclass whose XAML markup is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MIDALIA.Forms.Controls.Pickers
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TranslatedPicker : Xamarin.Forms.Picker
    {
        public TranslatedPicker()
        {
            // Applies the paired XAML markup to this picker.
            InitializeComponent ();
        }
    }
}
