using Xamarin.Forms;
using MIDALIA.Core.Interfaces.Utils;
using Xamarin.Forms.Xaml;
using Syncfusion.XForms.Border;

namespace MIDALIA.Forms.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TaskReportPage : ContentPage, IViewResizer
    {  
        private DataTemplate CreateActionProgressTemplate()
        {
            // The factory runs once for every row the list creates, so each row gets its own
            // controls and bindings.
            return new DataTemplate(() =>
            {
                // Two fixed 70-unit columns hold the counts, and the star column takes the rest
                // for the bar; the second row, one unit high, is the separator.
                var grid = new Grid
                {
                    ColumnSpacing = 0,
                    RowSpacing = 0,
                    RowDefinitions =
                    {
                        new RowDefinition { Height = GridLength.Star },
                        new RowDefinition { Height = new GridLength(1) }
                    },
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = new GridLength(70) },
                        new ColumnDefinition { Width = new GridLength(70) },
                        new ColumnDefinition { Width = GridLength.Star }
                    }
                };
                // Headless grids are left out of the native view tree to make rows lighter; they
                // keep layout but lose background color and gestures, which is why the coloured
                // grids below are not made headless.
                CompressedLayout.SetIsHeadless(grid, true);

                var actionCountLabel = new Label
                {
                    FontFamily = (string)GetResource("RobotoRegular"),
                    FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                    HorizontalOptions = LayoutOptions.Center,
                    TextColor = (Color)GetResource("DarkGreyColor"),
                    VerticalOptions = LayoutOptions.Center
                };
                actionCountLabel.SetBinding(Label.TextProperty, "ActionCount");
                grid.Children.Add(actionCountLabel, 0, 0);

                var actionDoneCountLabel = new Label
                {
                    FontFamily = (string)GetResource("RobotoRegular"),
                    FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                    HorizontalOptions = LayoutOptions.Center,
                    TextColor = (Color)GetResource("DarkGreyColor"),
                    VerticalOptions = LayoutOptions.Center
                };
                actionDoneCountLabel.SetBinding(Label.TextProperty, "ActionDoneCount");
                grid.Children.Add(actionDoneCountLabel, 1, 0);

                var progressContainer = new Grid
                {
                    Padding = new Thickness(30, 5, 0, 5)
                };
                CompressedLayout.SetIsHeadless(progressContainer, true);

                var progressBorder = new SfBorder
                {
                    BackgroundColor = (Color)GetResource("GreyColor"),
                    BorderWidth = 0,
                    CornerRadius = new Thickness(3)
                };

                var progressGrid = new Grid
                {
                    ColumnSpacing = 0
                };
                CompressedLayout.SetIsHeadless(progressGrid, true);

                var doneColumn = new ColumnDefinition();
                doneColumn.SetBinding(ColumnDefinition.WidthProperty,
                    new Binding("PercentageActionDone", converter: (IValueConverter)GetResource("PercentToGridLengthConverter")));
                progressGrid.ColumnDefinitions.Add(doneColumn);

                // The second column binds the same value with converter parameter "False", so the
                // converter can return the remaining share; the two widths together fill the bar.
                var remainingColumn = new ColumnDefinition();
                remainingColumn.SetBinding(ColumnDefinition.WidthProperty,
                    new Binding("PercentageActionDone", converter: (IValueConverter)GetResource("PercentToGridLengthConverter"), converterParameter: "False"));
                progressGrid.ColumnDefinitions.Add(remainingColumn);

                var doneBar = new Grid
                {
                    BackgroundColor = (Color)GetResource("GreenColor")
                };

                var percentageLabel = new Label
                {
                    FontFamily = (string)GetResource("RobotoRegular"),
                    FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                    HorizontalOptions = LayoutOptions.Center,
                    TextColor = Color.White,
                    VerticalOptions = LayoutOptions.Center
                };
                // The percentage label sits inside the green bar, so at small percentages the bar
                // may be narrower than the text.
                percentageLabel.SetBinding(Label.TextProperty, new Binding("PercentageActionDone", stringFormat: "{0}%"));

                doneBar.Children.Add(percentageLabel);
                // doneBar has no Grid.SetColumn, so it stays in column 0 and takes the done
                // column's width; the remaining column stays empty and shows the grey border
                // behind it.
                progressGrid.Children.Add(doneBar);
                progressBorder.Content = progressGrid;
                progressContainer.Children.Add(progressBorder);
                grid.Children.Add(progressContainer, 2, 0);

                var separator = new Grid
                {
                    BackgroundColor = (Color)GetResource("BackgroundColor")
                };
                Grid.SetRow(separator, 1);
                // The separator spans all three columns so the line crosses the whole row.
                Grid.SetColumnSpan(separator, 3);
                grid.Children.Add(separator);

                return grid;
            });
        }

        /// <summary>
        /// Looks in the page's own resources first, then in the application's. The application
        /// lookup uses the indexer, which throws KeyNotFoundException when neither dictionary has
        /// the key.
        /// </summary>
        private object GetResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;

            return Application.Current.Resources[key];
        }
    }
}
