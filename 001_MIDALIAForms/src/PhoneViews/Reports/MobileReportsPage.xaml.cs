using Xamarin.Forms;

namespace MIDALIA.Forms.PhoneViews.Reports
{
    public partial class MobileReportsPage : ContentPage
    {
        public MobileReportsPage()
        {
            // Loads the XAML label and page settings; without it the page is blank.
            InitializeComponent();
        }
    }
}
