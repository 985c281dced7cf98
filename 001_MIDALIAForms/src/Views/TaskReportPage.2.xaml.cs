using System;
using MIDALIA.Core.Interfaces.Utils;
using MIDALIA.Core.ViewModels;
using MIDALIA.Forms.Controls;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace MIDALIA.Forms.Views
{
    public partial class TaskReportPage : ContentPage, IViewResizer
    {
        private bool IsResizing = false;

        public TaskReportPage()
        {
            InitializeComponent();
        }

        private DataTemplate LoadTaskPerformBarsTemplate()
        {
            return new DataTemplate(() =>
            {
                TaskPerformBars taskPerformBar = new TaskPerformBars();
                taskPerformBar.SetBinding(TaskPerformBars.CountsProperty, new Binding("."));
                return taskPerformBar;
            });
        }

        public void ResizeView()
        {
            // A resize request that arrives while one is pending is dropped; the flag clears only
            // after the timer callback runs.
            if (IsResizing)
            {
                return;
            }
            IsResizing = true;
            // Detach all three lists before changing widths, so they are rebuilt at the new size
            // when UpdateUI reattaches the sources.
            BindableLayout.SetItemsSource(HowDidWePerformListView, null);
            BindableLayout.SetItemsSource(Top5DeviationsListView, null);
            BindableLayout.SetItemsSource(DoWeFollowUpDeviationsListView, null);
            if (DeviceInfo.Platform == DevicePlatform.UWP)
            {
                Q3Header.WidthRequest = DeviceDisplay.MainDisplayInfo.Width / 2.0;
                Q4Header.WidthRequest = DeviceDisplay.MainDisplayInfo.Width / 2.0;
                customLabel.WidthRequest = DeviceDisplay.MainDisplayInfo.Width / 3.25;
            }
            else
            {
                // Two lists share the page width after a 35-unit margin, e.g. a width of 375 gives
                // 170 each.
                HowDidWePerformListView.WidthRequest = ((Page.Width - 35) / 2.0);
                Top5DeviationsListView.WidthRequest = ((Page.Width - 35) / 2.0);
            }
            // Refill after half a second, on the UI thread, so the new width requests can take
            // effect first; returning false runs the callback once.
            Device.StartTimer(TimeSpan.FromSeconds(0.5), () =>
            {
                UpdateUI();

                IsResizing = false;
                return false;
            });
        }

        public void UpdateUI()
        {
            // Q3Header is null until InitializeComponent has run.
            if (Q3Header != null)
            {
                BindableLayout.SetItemsSource(HowDidWePerformListView, ((HomeViewModel)BindingContext).Top5PI);
                BindableLayout.SetItemsSource(Top5DeviationsListView, ((HomeViewModel)BindingContext).Top5Deviations);
                BindableLayout.SetItemsSource(DoWeFollowUpDeviationsListView, ((HomeViewModel)BindingContext).DoWeFollow);
            }
        }

        private void ImageButton_Clicked(System.Object sender, System.EventArgs e)
        {

        }
    }
}
