/*
 * A switch control built on Syncfusion's SfSwitch, whose XAML markup is compiled at build time.
 */
using Syncfusion.XForms.Buttons;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MIDALIA.Forms.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UltimoSwitch : SfSwitch
    {
        public UltimoSwitch()
        {
            // Applies the settings from the paired XAML markup to this switch.
            InitializeComponent();
        }
    }
}
