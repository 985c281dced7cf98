/*
 * Subclasses the Xamarin.Forms TimePicker, with its XAML part compiled at build time rather than
 * parsed at runtime.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MIDALIA.Forms.Controls.TimePickers
{
    [XamlCompilation( XamlCompilationOptions.Compile )]
    public partial class TranslatedTimePicker : TimePicker
    {
        public TranslatedTimePicker( )
        {
            // Builds the control from its XAML markup before the constructor returns.
            InitializeComponent( );
        }
    }
}
