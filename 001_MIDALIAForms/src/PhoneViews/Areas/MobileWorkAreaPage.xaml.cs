/*
 * Sizes the header and footer rows from the stored screen height and insets the submit button by
 * the allocated width, whenever the layout size differs from the stored screen size.
 */
using MIDALIA.Core.Classes;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MIDALIA.Forms.PhoneViews.Areas
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MobileWorkAreaPage : ContentPage
    {
        public MobileWorkAreaPage()
        {
            InitializeComponent();
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);

            if (height != DeviceSettings.ScreenHeight || width != DeviceSettings.ScreenWidth)
            {
                // A screen height of 800 gives a header of 120, a footer of 60 and a button bottom
                // padding of 12.
                var headerHeight = DeviceSettings.ScreenHeight * 0.15;
                var marginDivide = 0.2;

                // A fifth of the width goes on each side: 400 gives 80.
                var insideMargin = width * marginDivide;

                AppBarRow.Height = headerHeight;
                FotterRow.Height = headerHeight / 2;

                var footerPadding = FotterRow.Height.Value * 0.2;

                SubmitButton.Margin = new Thickness(insideMargin, 0, insideMargin, footerPadding);
            }
        }
    }
}
