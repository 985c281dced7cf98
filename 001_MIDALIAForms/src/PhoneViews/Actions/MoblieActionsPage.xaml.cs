/*
 * Binds the page to an ActionViewModel, whose appearing and disappearing handlers follow the page
 * lifecycle, and sizes the app bar, search bar and list items as fractions of the allocated page
 * size.
 */
using System;
using MIDALIA.Core.ViewModels;
using MIDALIA.Forms.Classes;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace MIDALIA.Forms.PhoneViews.Actions
{
	public partial class MoblieActionsPage : ContentPage
	{
        private double width;
        private double height;
        public MoblieActionsPage ()
		{
			InitializeComponent ();
		}

        protected override void OnBindingContextChanged()
        {
            if (BindingContext is ActionViewModel vm)
            {
                Appearing += vm.OnAppearing;
                Disappearing += vm.OnDisappearing;
                vm.Init();
            }

            base.OnBindingContextChanged();
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);

            // Size allocation can repeat with unchanged dimensions; the cached width and height
            // skip relayout unless the size really changed.
            if (this.height != height || this.width != width)
            {
                this.width = width;
                this.height = height;

                AppBarRow.Height = height * 0.11;
                // For an 800 by 400 page, the app bar row is 88, the search row 80, the search bar
                // margin 40 horizontally and 4 vertically.
                double rowHeightOfSearchBar = height * 0.1;
                SearchBar.Margin = new Thickness(width * 0.1, rowHeightOfSearchBar * .05);
                SearchBarRow.Height = rowHeightOfSearchBar;

                // Rounded to a whole number, so a height of 800 gives 112.
                ActionList.ListItemSize = (int) System.Math.Round(height * 0.14);
            }
        }
    }
}
