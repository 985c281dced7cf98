using MIDALIA.Core.Interfaces.Utils;
using Xamarin.Forms;

namespace MIDALIA.Forms.Views
{
    public partial class TaskReportPage : ContentPage, IViewResizer
    {
        DataTemplate LoadDataTemplate()
        {
            return new DataTemplate(() =>
            {
                // Column 0 holds the name and bar. Column 1 is a fixed 60 for the amount. Row 1 is
                // a 1-unit separator.
                var grid = new Grid
                {
                    ColumnSpacing = 0,
                    RowSpacing = 0,

                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                        new ColumnDefinition { Width = new GridLength(60) }
                    },

                    RowDefinitions =
                    {
                        new RowDefinition { Height = new GridLength(1, GridUnitType.Star) },
                        new RowDefinition { Height = new GridLength(1) }
                    }
                };
                // Headless grids are only used where no background is needed. The status bar and
                // separator stay full grids because they must draw a colour.
                CompressedLayout.SetIsHeadless(grid, true);

                var nameGrid = new Grid();
                CompressedLayout.SetIsHeadless(nameGrid, true);

                var percentageColumn = new ColumnDefinition();
                // Both bar columns bind the same CalculatedPercentage; this one takes the filled
                // share, and the "False" parameter below makes the converter size the rest, so the
                // two columns split the bar between them.
                percentageColumn.SetBinding(ColumnDefinition.WidthProperty,
                    new Binding("CalculatedPercentage", converter: (IValueConverter)GetStaticResource("PercentToGridLengthConverter")));

                var remainderColumn = new ColumnDefinition();
                remainderColumn.SetBinding(ColumnDefinition.WidthProperty,
                    new Binding("CalculatedPercentage", converter: (IValueConverter)GetStaticResource("PercentToGridLengthConverter"), converterParameter: "False"));

                var barGrid = new Grid
                {
                    Padding = new Thickness(0, 3, 10, 3),
                    ColumnDefinitions =
                    {
                        percentageColumn,
                        remainderColumn
                    }
                };
                CompressedLayout.SetIsHeadless(barGrid, true);

                var statusBar = new Grid();
                // Item rows get the task as binding context, but the status belongs to the page,
                // so the source is the element named "Page". If no element has that name, the
                // source is null and neither colour nor opacity is applied.
                statusBar.SetBinding(VisualElement.BackgroundColorProperty,
                    new Binding("BindingContext.TaskStatus", converter: (IValueConverter)GetStaticResource("StatusToColorConverter"), source: FindByName("Page")));
                statusBar.SetBinding(VisualElement.OpacityProperty,
                    new Binding("BindingContext.TaskStatus", converter: (IValueConverter)GetStaticResource("StatusToOpacityConverter"), source: FindByName("Page")));

                // With no column set, the status bar sits in column 0, so its width follows the
                // percentage column.
                barGrid.Children.Add(statusBar);
                // The bar is added to nameGrid before the label, so the label is drawn on top of
                // the bar.
                nameGrid.Children.Add(barGrid);

                var nameLabel = new Label
                {
                    Padding = new Thickness(10, 0, 15, 0),
                    FontFamily = (string)GetStaticResource("RobotoRegular"),
                    FontSize = 12,
                    HorizontalOptions = LayoutOptions.Start,
                    TextColor = (Color)GetStaticResource("DarkerGreyColor"),
                    VerticalOptions = LayoutOptions.Center
                };
                Grid.SetRow(nameLabel, 0);
                nameLabel.SetBinding(Label.TextProperty, "Name");

                nameGrid.Children.Add(nameLabel);
                grid.Children.Add(nameGrid);

                var amountLabel = new Label
                {
                    FontFamily = (string)GetStaticResource("RobotoRegular"),
                    FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                    HorizontalOptions = LayoutOptions.Center,
                    TextColor = (Color)GetStaticResource("RedColor"),
                    VerticalOptions = LayoutOptions.Center
                };
                Grid.SetRow(amountLabel, 0);
                Grid.SetColumn(amountLabel, 1);
                amountLabel.SetBinding(Label.TextProperty, "DisplayAmount");

                grid.Children.Add(amountLabel);

                var separator = new Grid
                {
                    BackgroundColor = (Color)GetStaticResource("BackgroundColor")
                };
                Grid.SetRow(separator, 1);
                // The separator spans both columns so the line crosses the full row.
                Grid.SetColumnSpan(separator, 2);

                grid.Children.Add(separator);

                return grid;
            });
        }

        /// <summary>
        /// Page resources are searched before application resources. A key missing from both makes
        /// the final indexer throw.
        /// </summary>
        object GetStaticResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;

            return Application.Current.Resources[key];
        }
    }
}
