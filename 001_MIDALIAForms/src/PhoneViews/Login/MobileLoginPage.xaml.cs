/*
 * Login page that stores its allocated size in DeviceSettings and insets ContentFrame by margins
 * proportional to that size.
 */
using MIDALIA.Core.Classes;
using MIDALIA.Core.ViewModels;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MIDALIA.Forms.PhoneViews.Login
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MobileLoginPage : ContentPage
    {
        /// <summary>
        /// Last size handled, so repeated allocations of an unchanged size skip the update.
        /// </summary>
        double sWidth;
        double sHeight;

        public MobileLoginPage()
        {
            InitializeComponent();
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            if (this.sWidth != width || this.sHeight != height)
            {
                this.sWidth = width;
                this.sHeight = height;

                DeviceSettings.ScreenHeight = height;
                DeviceSettings.ScreenWidth = width;

                var h = height * 0.45;
                var w = width * 0.26;
                // Each side gets half its share: 26% of width split left/right, 45% of height
                // split top/bottom; 400x800 gives 52 and 180.
                this.ContentFrame.Margin = new Thickness(w / 2, h / 2);
            }
        }
    }
}
