using System.Collections.Generic;
using Syncfusion.XForms.Border;
using Xamarin.Forms;

namespace MIDALIA.Forms.Views.Actions
{
    public partial class ActionReportPage
    {
        private sealed partial class StatusBarTemplate
        {
            internal object LoadDataTemplate()
            {
                var container = new Grid
                {
                    HorizontalOptions = LayoutOptions.Center
                };
                container.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(25) });
                container.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
                // Row 0 (star) holds the bar and takes whatever height remains after the 15-unit
                // caption row.
                container.RowDefinitions.Add(new RowDefinition { Height = new GridLength(15) });

                var outerBorder = new SfBorder
                {
                    Padding = new Thickness(0),
                    BackgroundColor = Color.Transparent,
                    BorderWidth = 0,
                    CornerRadius = new Thickness(1)
                };
                Grid.SetRow(outerBorder, 0);

                var relativeGrid = new Grid
                {
                    RowSpacing = 0
                };
                // The empty row and the filled row bind the same value; "False" is passed only to
                // the empty one, so the converter yields complementary heights that split the bar
                // by PercentageRelative.
                var relativeEmptyRow = new RowDefinition();
                relativeEmptyRow.SetBinding(RowDefinition.HeightProperty,
                    new Binding("PercentageRelative",
                        converter: (IValueConverter)FindResource("PercentToGridLengthConverter"),
                        converterParameter: "False"));
                relativeGrid.RowDefinitions.Add(relativeEmptyRow);
                var relativeFilledRow = new RowDefinition();
                relativeFilledRow.SetBinding(RowDefinition.HeightProperty,
                    new Binding("PercentageRelative",
                        converter: (IValueConverter)FindResource("PercentToGridLengthConverter")));
                relativeGrid.RowDefinitions.Add(relativeFilledRow);

                var unresolvedBorder = new SfBorder
                {
                    BackgroundColor = (Color)FindResource("GreyColor"),
                    BorderWidth = 0
                };
                // Grey border goes in the lower row, so the bar grows upward from the bottom as
                // the share rises.
                Grid.SetRow(unresolvedBorder, 1);

                var resolvedGrid = new Grid
                {
                    RowSpacing = 0
                };
                // Same complementary pair as above, driven by PercentageOk inside the grey bar;
                // the green part therefore shows the resolved share of this entry.
                var unresolvedRow = new RowDefinition();
                unresolvedRow.SetBinding(RowDefinition.HeightProperty,
                    new Binding("PercentageOk",
                        converter: (IValueConverter)FindResource("PercentToGridLengthConverter"),
                        converterParameter: "False"));
                resolvedGrid.RowDefinitions.Add(unresolvedRow);
                var resolvedRow = new RowDefinition();
                resolvedRow.SetBinding(RowDefinition.HeightProperty,
                    new Binding("PercentageOk",
                        converter: (IValueConverter)FindResource("PercentToGridLengthConverter")));
                resolvedGrid.RowDefinitions.Add(resolvedRow);

                var unresolvedLabel = new Label
                {
                    StyleClass = new List<string> { "fs-10" },
                    TextColor = Color.White
                };
                unresolvedLabel.SetBinding(Label.TextProperty,
                    new Binding("CountNrUnresolved",
                        converter: (IValueConverter)FindResource("AboveThousandsConverter")));
                // The unresolved count sits in row 0 of the grey area, above the green part.
                resolvedGrid.Children.Add(unresolvedLabel);

                var resolvedBorder = new SfBorder
                {
                    BackgroundColor = (Color)FindResource("GreenColor"),
                    BorderWidth = 0
                };
                // Green border goes in row 1 so the resolved part stacks at the bottom of the grey
                // bar.
                Grid.SetRow(resolvedBorder, 1);

                var resolvedLabel = new Label
                {
                    StyleClass = new List<string> { "fs-10" },
                    TextColor = Color.White
                };
                resolvedLabel.SetBinding(Label.TextProperty,
                    new Binding("CountNrResolved",
                        converter: (IValueConverter)FindResource("AboveThousandsConverter")));
                resolvedBorder.Content = resolvedLabel;
                resolvedGrid.Children.Add(resolvedBorder);

                unresolvedBorder.Content = resolvedGrid;
                relativeGrid.Children.Add(unresolvedBorder);
                outerBorder.Content = relativeGrid;
                container.Children.Add(outerBorder);

                // NoWrap keeps the caption to one line, since its row is only 15 units tall.
                var subscriptLabel = new Label
                {
                    LineBreakMode = LineBreakMode.NoWrap,
                    StyleClass = new List<string> { "fs-8", "light" },
                    VerticalOptions = LayoutOptions.Start
                };
                Grid.SetRow(subscriptLabel, 1);
                subscriptLabel.SetBinding(Label.TextProperty, new Binding("Subscript"));
                container.Children.Add(subscriptLabel);

                return container;
            }

            /// <summary>
            /// Searches the parentValues elements in order, taking the first match, and falls back
            /// to the application resources. It returns null when no source has the key, so the
            /// casts at the call sites fail for a missing resource.
            /// </summary>
            private object FindResource(string key)
            {
                if (parentValues != null)
                {
                    foreach (var parent in parentValues)
                    {
                        // Elements whose Resources is null are skipped rather than ending the
                        // search.
                        if (parent is VisualElement element && element.Resources != null &&
                            element.Resources.TryGetValue(key, out var value))
                        {
                            return value;
                        }
                    }
                }

                return Application.Current?.Resources != null &&
                       Application.Current.Resources.TryGetValue(key, out var appValue)
                    ? appValue
                    : null;
            }
        }
    }
}
