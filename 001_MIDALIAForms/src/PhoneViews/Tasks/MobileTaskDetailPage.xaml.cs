/*
 * Code-behind for a Xamarin.Forms page; its constructor loads the XAML-defined layout.
 */
using Xamarin.Forms;

namespace MIDALIA.Forms.PhoneViews.Tasks
{
    public partial class MobileTaskDetailPage : ContentPage
    {
        public MobileTaskDetailPage()
        {
            InitializeComponent();
        }
    }
}
