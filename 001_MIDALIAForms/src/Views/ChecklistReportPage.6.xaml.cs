using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MIDALIA.Forms.Views {
    public partial class ChecklistReportPage : Xamarin.Forms.ContentPage, MIDALIA.Core.Interfaces.Utils.IViewResizer {
        private sealed partial class ax {
            internal object LoadDataTemplate() {
                Grid grid = new Grid {
                    ColumnSpacing = 0,
                    RowSpacing = 0,
                };
                // A headless layout adds no native view of its own, which trims the view tree for
                // each templated row; it suits a grid that draws no background.
                CompressedLayout.SetIsHeadless(grid, true);
                grid.RowDefinitions.Add(new RowDefinition {
                    Height = GridLength.Star,
                });
                // The fixed one-unit second row holds the separator under each entry.
                grid.RowDefinitions.Add(new RowDefinition {
                    Height = new GridLength(1),
                });
                // Two fixed 70-unit columns for the counts; the progress bar takes the rest.
                grid.ColumnDefinitions.Add(new ColumnDefinition {
                    Width = new GridLength(70),
                });
                grid.ColumnDefinitions.Add(new ColumnDefinition {
                    Width = new GridLength(70),
                });
                grid.ColumnDefinitions.Add(new ColumnDefinition {
                    Width = GridLength.Star,
                });

                // Casts on GetStaticResource results need the keys to exist: a missing Color key
                // makes the unboxing cast throw, while a missing string key just leaves the font
                // unset.
                Label actionCountLabel = new Label {
                    FontFamily = (string)GetStaticResource("RobotoRegular"),
                    FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                    HorizontalOptions = LayoutOptions.Center,
                    TextColor = (Color)GetStaticResource("DarkGreyColor"),
                    VerticalOptions = LayoutOptions.Center,
                };
                Grid.SetRow(actionCountLabel, 0);
                Grid.SetColumn(actionCountLabel, 0);
                actionCountLabel.SetBinding(Label.TextProperty, new Binding("ActionCount"));
                grid.Children.Add(actionCountLabel);

                Label actionDoneCountLabel = new Label {
                    FontFamily = (string)GetStaticResource("RobotoRegular"),
                    FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                    HorizontalOptions = LayoutOptions.Center,
                    TextColor = (Color)GetStaticResource("DarkGreyColor"),
                    VerticalOptions = LayoutOptions.Center,
                };
                Grid.SetRow(actionDoneCountLabel, 0);
                Grid.SetColumn(actionDoneCountLabel, 1);
                actionDoneCountLabel.SetBinding(Label.TextProperty, new Binding("ActionDoneCount"));
                grid.Children.Add(actionDoneCountLabel);

                // Left padding of 30 keeps the bar clear of the count columns; 5 above and below
                // gives the bar vertical breathing room.
                Grid progressContainer = new Grid {
                    Padding = new Thickness(30, 5, 0, 5),
                };
                Grid.SetRow(progressContainer, 0);
                Grid.SetColumn(progressContainer, 2);
                CompressedLayout.SetIsHeadless(progressContainer, true);

                Syncfusion.XForms.Border.SfBorder progressBorder = new Syncfusion.XForms.Border.SfBorder {
                    BackgroundColor = (Color)GetStaticResource("GreyColor"),
                    BorderWidth = 0,
                    CornerRadius = new Thickness(3),
                };

                Grid progressGrid = new Grid {
                    ColumnSpacing = 0,
                };
                CompressedLayout.SetIsHeadless(progressGrid, true);

                // The converter output for PercentageActionDone sets this column's width; without
                // converterParameter it gives the done share, so the green bar fills that
                // proportion.
                ColumnDefinition doneColumn = new ColumnDefinition();
                doneColumn.SetBinding(ColumnDefinition.WidthProperty, new Binding("PercentageActionDone",
                    converter: (IValueConverter)GetStaticResource("PercentToGridLengthConverter")));
                progressGrid.ColumnDefinitions.Add(doneColumn);

                ColumnDefinition remainingColumn = new ColumnDefinition();
                // The same percentage with converterParameter "False" gives the remaining share,
                // so the two columns together always span the whole bar whatever the percentage.
                remainingColumn.SetBinding(ColumnDefinition.WidthProperty, new Binding("PercentageActionDone",
                    converter: (IValueConverter)GetStaticResource("PercentToGridLengthConverter"),
                    converterParameter: "False"));
                progressGrid.ColumnDefinitions.Add(remainingColumn);

                Grid doneBar = new Grid {
                    BackgroundColor = (Color)GetStaticResource("GreenColor"),
                };

                Label percentageLabel = new Label {
                    FontFamily = (string)GetStaticResource("RobotoRegular"),
                    FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                    HorizontalOptions = LayoutOptions.Center,
                    TextColor = Color.White,
                    VerticalOptions = LayoutOptions.Center,
                };
                // The label sits inside the green bar and is white, so at small percentages the
                // bar may be too narrow to show the text in full.
                percentageLabel.SetBinding(Label.TextProperty, new Binding("PercentageActionDone", stringFormat: "{0}%"));

                doneBar.Children.Add(percentageLabel);
                // doneBar sets no column, so it sits in column 0, the done column; its green width
                // therefore follows the percentage, and the grey SfBorder background shows through
                // the remaining column.
                progressGrid.Children.Add(doneBar);
                progressBorder.Content = progressGrid;
                progressContainer.Children.Add(progressBorder);
                grid.Children.Add(progressContainer);

                Grid separator = new Grid {
                    BackgroundColor = (Color)GetStaticResource("BackgroundColor"),
                };
                Grid.SetRow(separator, 1);
                // Spanning all three columns makes the separator run the full row width.
                Grid.SetColumnSpan(separator, 3);
                grid.Children.Add(separator);

                return grid;
            }

            /// <summary>
            /// Looks a key up in each entry of parentValues in order, the first match winning, and
            /// falls back to application resources; null when no source has the key.
            /// </summary>
            private object GetStaticResource(string key) {
                if (parentValues != null) {
                    foreach (object parent in parentValues) {
                        if (parent is VisualElement element && element.Resources != null && element.Resources.TryGetValue(key, out object value)) {
                            return value;
                        }
                    }
                }
                if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue(key, out object applicationValue)) {
                    return applicationValue;
                }
                return null;
            }
        }
    }
}
