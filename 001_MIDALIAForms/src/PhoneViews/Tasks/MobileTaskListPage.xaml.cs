/*
 * Sizes the task list page's app bar, selection row and list items as fractions of the device
 * screen height whenever the page gets a new allocation.
 */
using System;
using MIDALIA.Core.Classes;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MIDALIA.Forms.PhoneViews.Tasks
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MobileTaskListPage : ContentPage
    {
        private double sWidth;
        private double sHeight;

        #region Constructor
        public MobileTaskListPage()
        {
            InitializeComponent();
        }
        #endregion

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            // Layout is recomputed only when the allocated size differs from the stored screen
            // size.
            if (sWidth != width || sHeight != height)
            {
                sWidth = DeviceSettings.ScreenWidth;
                sHeight = DeviceSettings.ScreenHeight;
                var appBarSize = sHeight * 0.1;
                AppBarRow.Height = appBarSize;
                SelectionListRow.Height = appBarSize / 2;
                // The remaining height is split into three items: height 800 gives bar 80, row 40,
                // items round(680/3) = 227.
                RefreshList.ListItemSize = (int)Math.Round((sHeight - appBarSize - (appBarSize / 2)) / 3);
            }
        }
    }
}
