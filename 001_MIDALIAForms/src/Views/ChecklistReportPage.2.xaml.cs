using System.Collections.Generic;
using MIDALIA.Core.Interfaces.Utils;
using Syncfusion.XForms.Border;
using Xamarin.Forms;

namespace MIDALIA.Forms.Views
{
    public partial class ChecklistReportPage : ContentPage, IViewResizer
    {
        /// <summary>
        /// Builds one report item as a two-row cell: a proportional bar on top and a caption
        /// underneath.
        /// </summary>
        private sealed class ReportCountTemplate
        {
            internal object LoadDataTemplate()
            {
                var grid = new Grid
                {
                    HorizontalOptions = LayoutOptions.Center
                };
                CompressedLayout.SetIsHeadless(grid, true);
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(25) });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(15) });

                var outerBorder = new SfBorder
                {
                    Padding = new Thickness(0),
                    BackgroundColor = Color.Transparent,
                    BorderWidth = 0,
                    CornerRadius = new Thickness(1)
                };
                Grid.SetRow(outerBorder, 0);

                var barGrid = new Grid
                {
                    RowSpacing = 0
                };
                CompressedLayout.SetIsHeadless(barGrid, true);

                // The bar is a two-row grid whose row heights come from the same converter, bound
                // to the whole item ("."), with parameter "All" or "Count". The blue count box
                // sits in the second row, so its share of the bar follows the heights those two
                // calls return.
                var allRow = new RowDefinition();
                allRow.SetBinding(RowDefinition.HeightProperty,
                    new Binding(".", converter: FindResource("ReportsCountConverter") as IValueConverter, converterParameter: "All"));
                barGrid.RowDefinitions.Add(allRow);

                var countRow = new RowDefinition();
                countRow.SetBinding(RowDefinition.HeightProperty,
                    new Binding(".", converter: FindResource("ReportsCountConverter") as IValueConverter, converterParameter: "Count"));
                barGrid.RowDefinitions.Add(countRow);

                var countBorder = new SfBorder
                {
                    BorderWidth = 0
                };
                // Row 1 is the count row; placing the box in row 0 would size it by the "All"
                // height instead.
                Grid.SetRow(countBorder, 1);
                // If the resource is missing or is not a Color, the box keeps its default
                // background.
                if (FindResource("BlueColor") is Color blueColor)
                {
                    countBorder.BackgroundColor = blueColor;
                }

                var countLabel = new Label
                {
                    FontFamily = FindResource("RobotoRegular") as string,
                    HorizontalOptions = LayoutOptions.Center,
                    StyleClass = new List<string> { "fs-10" },
                    TextColor = Color.White,
                    VerticalOptions = LayoutOptions.Center
                };
                countLabel.SetBinding(Label.TextProperty,
                    new Binding("CountNr", converter: FindResource("AboveThousandsConverter") as IValueConverter));

                countBorder.Content = countLabel;
                barGrid.Children.Add(countBorder);
                outerBorder.Content = barGrid;
                grid.Children.Add(outerBorder);

                // NoWrap keeps the caption on one line inside the fixed 15-unit caption row.
                var subscriptLabel = new Label
                {
                    FontFamily = FindResource("RobotoLight") as string,
                    HorizontalOptions = LayoutOptions.Center,
                    LineBreakMode = LineBreakMode.NoWrap,
                    StyleClass = new List<string> { "fs-8" },
                    VerticalOptions = LayoutOptions.Start
                };
                Grid.SetRow(subscriptLabel, 1);
                subscriptLabel.SetBinding(Label.TextProperty, new Binding("Subscript"));
                grid.Children.Add(subscriptLabel);

                return grid;
            }

            /// <summary>
            /// Returns null when there is no current application or the key is absent. The "as"
            /// casts at the call sites then yield null, leaving the converter, font or background
            /// unset instead of throwing.
            /// </summary>
            private static object FindResource(string key)
            {
                object value = null;
                Application.Current?.Resources?.TryGetValue(key, out value);
                return value;
            }
        }
    }
}
