using System;
using MIDALIA.Core.Interfaces.Utils;
using MIDALIA.Core.Services.Resizer;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MIDALIA.Forms.Controls.ViewCells;

namespace MIDALIA.Forms.Views.Checklists
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TaskTemplatesPage : ContentPage, IViewResizer
    {
        public TaskTemplatesPage()
        {
            InitializeComponent();
            TaskList.GridItemTemplate = CreateTaskItemTemplate();
            FilterLayout.LayoutChanged += (sender, e) => LayoutChanged = true;
        }

        /// <summary>
        /// The width the layouts were last loaded for; 0 until they are first loaded.
        /// </summary>
        private double LayoutWidth { get; set; }

        /// <summary>
        /// Set when the filter control's layout changes, so the next size change loads the layouts again.
        /// </summary>
        private new bool LayoutChanged { get; set; }

        void OnSizeChanged(object sender, EventArgs e)
        {
            System.Diagnostics.Debug.WriteLine("On Size changed");
            // iPad keeps the full page width; other devices subtract 50 so the adaptive breakpoint
            // is chosen from a narrower width than the page reports.
            var isPad = DeviceInfo.Model.Contains("iPad");
            var width = isPad ? Width : Width - 50;
            // Width is -1 before the first layout pass, so no device configuration is chosen from
            // it, nor from a width that the 50 taken off leaves at 0 or below.
            if (width <= 0) return;
            
            // Converts device-independent units to physical pixels, e.g. 400 wide at density 3
            // gives 1200.
            var widthPixels = width * DeviceDisplay.MainDisplayInfo.Density;

            var config = AdaptiveDesign.GetDeviceConfig(widthPixels);

            if (config.DeviceType == TypeOfDevice.Phone)
            {
                //If we are switching from mid/wide/xl to phone size we have check if the control layout was changed. In that case we have to reinistailize the layout
                if (LayoutChanged)
                {
                    InitializePageLayout();
                }
            }
            else
            {
                // we want to load new layouts only if layout width changes and layout of the filter control changes
                if (LayoutWidth != width || LayoutChanged) LoadNewLayouts(width);
            }
        }

        /// <summary>
        /// Initialize the layout of page for the first time
        /// </summary>
        public void InitializePageLayout()
        {
            var isPad = DeviceInfo.Model.Contains("iPad");
            var width = isPad ? Width : Width - 50;
            if (width <= 0) return;
            
            var widthPixels = width * DeviceDisplay.MainDisplayInfo.Density;

            var config = AdaptiveDesign.GetDeviceConfig(widthPixels);

            if (config.DeviceType == TypeOfDevice.Phone)
            {
                // If we load the page for the first time, new layout width will be set. And in that case we have to load new layouts. Otherwise we can skip this step
                if (LayoutWidth == 0)
                {
                    // A LayoutWidth of 0 means layouts were never loaded on this page.
                    LoadNewLayouts(width);
                }

                FilterLayout.Padding = new Thickness(25, 0);
                FilterLayout.Margin = new Thickness(0, 0, 0, 20);

                // If the page is displayed in the Filter Sheet
                if (Page == null)
                {
                    FilterLayout.Padding = new Thickness(0);
                    FilterLayout.Margin = new Thickness(0);
                }
            }

            // Runs for every device type, after the phone-only layout adjustments above.
            SetGridViewPanelByDeviceType();

            SetRowHeight();
        }

        /// <summary>
        /// Loads the task grid's layouts for the width.
        /// </summary>
        private void LoadNewLayouts(double width)
        {
            LayoutWidth = width;
            LayoutChanged = false;
            SetGridViewPanelByDeviceType();
            SetRowHeight();
        }

        /// <summary>
        /// The task grid shows the columns of the device type the layout width falls in.
        /// </summary>
        private void SetGridViewPanelByDeviceType() =>
            TaskList.SpanCount = AdaptiveDesign.GetDeviceConfig(LayoutWidth * DeviceDisplay.MainDisplayInfo.Density).Columns;

        /// <summary>
        /// Square tiles: a row is as high as a column is wide.
        /// </summary>
        private void SetRowHeight() => TaskList.ListItemSize = LayoutWidth / TaskList.SpanCount;

        private DataTemplate CreateTaskItemTemplate()
        {
            return new DataTemplate(() =>
            {
                var cell = new MobileTaskTemplateGirdItemViewCell();

                cell.SetBinding(MobileTaskTemplateGirdItemViewCell.TaskOkCommandProperty, new Binding("BindingContext.TaskOkCommand", source: Page));
                cell.SetBinding(MobileTaskTemplateGirdItemViewCell.NotOkCommandProperty, new Binding("BindingContext.TaskNotOkCommand", source: Page));
                cell.SetBinding(MobileTaskTemplateGirdItemViewCell.SkipCommandProperty, new Binding("BindingContext.TaskSkippedCommand", source: Page));
                cell.SetBinding(MobileTaskTemplateGirdItemViewCell.ActionCommandProperty, new Binding("BindingContext.ActionCommand", source: Page));
                cell.SetBinding(MobileTaskTemplateGirdItemViewCell.ScoreColorCalculatorProperty, new Binding("BindingContext.ScoreColorCalculator", source: Page));

                return cell;
            });
        }
    }
}
