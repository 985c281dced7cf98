/*
 * Code-behind for a Xamarin.Forms page whose layout comes from compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MIDALIA.Forms.PhoneViews.Actions
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MobileActionConversationPage : ContentPage
    {
        public MobileActionConversationPage()
        {
            // Builds the XAML-defined elements; named controls are usable only after this call.
            InitializeComponent();
        }
    }
}
