/*
 * Arranges the page's three-row grid (header, content area, footer) by orientation. The layout is
 * rebuilt in the constructor, whenever the allocated size changes, and shortly after the view
 * model reports a non-empty WorkAreas list.
 */
using MIDALIA.Core.Classes;
using System;
using System.ComponentModel;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MIDALIA.Forms.Controls;
using MIDALIA.Forms.Controls.AppBars;
using MIDALIA.Core.ViewModels;

using Device = MIDALIA.Core.Classes.DeviceSettings;

namespace MIDALIA.Forms.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class WorkAreaPage : ContentPage
	{
		private WorkAreaViewModel VM => BindingContext as WorkAreaViewModel;
		public WorkAreaPage()
		{
			InitializeComponent();
			BindingContextChanged += OnBindingContextChanged;
			// Lays out rows before any size is allocated, using the screen size from
			// DeviceSettings, which the Device alias refers to.
			InitializePageElements(Device.ScreenWidth, Device.ScreenHeight);
			Header.Padding = new Thickness(8, 5);
		}

		private void OnBindingContextChanged(object sender, EventArgs e)
		{
			if (VM != null) VM.PropertyChanged += WorkAreasOnPropertyChanged;
		}

		private void WorkAreasOnPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "WorkAreas")
			{
				if (VM.WorkAreas != null && VM.WorkAreas.Any())
				{
					// Returning false makes the timer fire once, re-running the layout 100 ms
					// after the new work areas arrive.
					Xamarin.Forms.Device.StartTimer(TimeSpan.FromMilliseconds(100), () =>
					{
						InitializePageElements(Device.ScreenWidth, Device.ScreenHeight);
						return false;
					});
				}
			}
		}
		private double width;
		private double height;
		protected override void OnSizeAllocated(double width, double height)
		{
			base.OnSizeAllocated(width, height);

			// Skips the rebuild when the allocated size is unchanged, so repeated calls with the
			// same size leave the grid alone.
			if (this.width != width || this.height != height)
			{
				this.width = width;
				this.height = height;

				InitializePageElements(width, height);
			}
		}
		private void InitializePageElements(double width, double height)
		{
			WorkAreaContent.RowDefinitions.Clear();
			// Portrait rows come from the full screen height, not the passed height. For example,
			// a screen height of 800 gives a header row of 160 and a footer row of 80.
			if (width > height)
			{
				WorkAreaContent.RowDefinitions.Add(new RowDefinition { Height = 80 });
				WorkAreaContent.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
				WorkAreaContent.RowDefinitions.Add(new RowDefinition { Height = 80 });
				Header.HeightRequest = 80;
			}
			else
			{
				var deviceScreenHeight = Device.ScreenHeight;
				var fotterAndHeaderHeight = deviceScreenHeight * 0.1;

				WorkAreaContent.RowDefinitions.Add(new RowDefinition { Height = fotterAndHeaderHeight * 2 });
				WorkAreaContent.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
				WorkAreaContent.RowDefinitions.Add(new RowDefinition { Height = fotterAndHeaderHeight });
			}

			Grid.SetRow(Header, 0);
			Grid.SetRow(AreaGrid, 1);
			Grid.SetRow(Fotter, 2);
		}
	}
}
