/*
 * Builds an action report page from fixed XAML parts plus code-built list templates, count labels
 * and a coloured bar container, then fills them from an ActionReportViewModel. The view model is
 * kept in a property across BindingContext changes, so OnAppearing can rebind it and
 * OnDisappearing can dispose it and clear the binding. OnAppearing first fills the grid counts and
 * number counts, which are cached in two fields so each is fetched once per page instance. It then
 * loads all five chart data sets in parallel and only afterwards makes the page the delegate of
 * the five charts.
 */
using MIDALIA.Core.Interfaces.Utils;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Collections.Generic;
using Syncfusion.XForms.Border;
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;
using MIDALIA.Api.Models.Reporting;
using MIDALIA.Core.Helpers;
using MIDALIA.Core.ViewModels.Actions;
using MIDALIA.Forms.Controls.DateTimePicker;
using MIDALIA.Forms.Helpers;
using SkiaSharp;
using Syncfusion.SfChart.XForms;
using MIDALIA.Forms.ViewModels;
using Syncfusion.SfNumericTextBox.XForms;
using Label = Xamarin.Forms.Label;

namespace MIDALIA.Forms.Views.Actions
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ActionReportPage : ContentPage, IViewResizer
    {
        /// <summary>
        /// Parameterless constructor: sets the item templates of three lists and applies the fixed
        /// sizes before the page is shown.
        /// </summary>
        public ActionReportPage()
        {
            InitializeComponent();
            // The factory runs once per realised item, so every item gets a new StatusBarTemplate
            // whose parentValues holds this page; resources are looked up on the page before the
            // application.
            ActionsWeStartedAndCompletedListView.ItemTemplate = new DataTemplate(() => new StatusBarTemplate { parentValues = new object[] { this } }.LoadDataTemplate());
            // Both count lists share one template factory, but each call returns a separate
            // DataTemplate.
            PerCreatorListView.ItemTemplate = CreateCountRowTemplate();
            PerStatusListView.ItemTemplate = CreateCountRowTemplate();
            RecalculateViewElementsPositions();
        }

        /// <summary>
        /// Applies fixed sizes and paddings. Setting column index 1 needs both header grids to
        /// declare at least two column definitions, otherwise the indexer throws.
        /// </summary>
        public void RecalculateViewElementsPositions()
        {
            ActionsWeStartedAndCompletedListView.ItemSize = 145;
            DoWeActInTimeGrid.Padding = 10;
            Q3Header.Padding = 10;
            Q4Header.Padding = 10;

            Q3ItemsHeader.ColumnDefinitions[1].Width = 60;
            Q4ItemsHeader.ColumnDefinitions[1].Width = 60;
        }

        private sealed partial class StatusBarTemplate
        {
            /// <summary>
            /// Ordered list of objects searched by FindResource; only entries that are
            /// VisualElements take part.
            /// </summary>
            internal object[] parentValues;

            /// <summary>
            /// Builds a 25-unit-wide vertical stacked bar. Row 0 holds the bar and row 1, 15 units
            /// high, holds the subscript. Inside the bar, a two-row grid bound to
            /// PercentageRelative sizes the grey block placed in its second row. Inside the grey
            /// block, another two-row grid bound to PercentageOk sizes the green block in its
            /// second row. Both blocks carry white count labels.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var container = new Grid
                {
                    HorizontalOptions = LayoutOptions.Center
                };
                container.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(25) });
                container.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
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
                // Both rows of this grid bind the same PercentageRelative value through the same
                // converter; only the "False" parameter on this first row tells them apart.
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
                // Row 1 of relativeGrid, so the grey block's height comes from the second
                // PercentageRelative row.
                Grid.SetRow(unresolvedBorder, 1);

                var resolvedGrid = new Grid
                {
                    RowSpacing = 0
                };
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

                // No row is set, so the unresolved count sits in row 0 of resolvedGrid, above the
                // green block.
                var unresolvedLabel = new Label
                {
                    StyleClass = new List<string> { "fs-10" },
                    TextColor = Color.White
                };
                unresolvedLabel.SetBinding(Label.TextProperty,
                    new Binding("CountNrUnresolved",
                        converter: (IValueConverter)FindResource("AboveThousandsConverter")));
                resolvedGrid.Children.Add(unresolvedLabel);

                var resolvedBorder = new SfBorder
                {
                    BackgroundColor = (Color)FindResource("GreenColor"),
                    BorderWidth = 0
                };
                // Row 1 of resolvedGrid, so the green block's height follows the second
                // PercentageOk row.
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
            /// Returns the value from the first VisualElement in parentValues whose Resources
            /// contain the key, then falls back to the application resources. If the key is in
            /// neither place it returns null, and the (Color) casts at the call sites then fail on
            /// unboxing.
            /// </summary>
            private object FindResource(string key)
            {
                if (parentValues != null)
                {
                    foreach (var parent in parentValues)
                    {
                        if (parent is VisualElement element && element.Resources != null &&
                            element.Resources.TryGetValue(key, out var value))
                        {
                            return value;
                        }
                    }
                }

                // Also gives null when there is no current application or it has no resource
                // dictionary.
                return Application.Current?.Resources != null &&
                       Application.Current.Resources.TryGetValue(key, out var appValue)
                    ? appValue
                    : null;
            }
        }

        /// <summary>
        /// Cached result of GetNumberColumnDivider. It stays null when the call returns null, so
        /// the next LoadCountsAndGraphs call asks again.
        /// </summary>
        private ReportingGridCount? _gridCounts;
        /// <summary>
        /// Cached result of GetNumberCounts, with the same retry-on-null rule as _gridCounts.
        /// </summary>
        private ReportingNumberCounts? _numberCounts;
        
        /// <summary>
        /// Removes the ThisWeek picker entry on the last day of a month, then starts the count
        /// loading without awaiting it. The houseId and reportType arguments are not read here.
        /// </summary>
        public ActionReportPage(int houseId, ReportType reportType)
        {
            InitializeComponent();

            // True only when tomorrow falls in another month. On the 31st of a 31-day month it is
            // true; on the 15th it is false.
            if ((DateTime.Now + TimeSpan.FromDays(1)).Month != DateTime.Now.Month)
            {
                ReportTypePicker.Items.Remove(nameof(ReportType.ThisWeek));
            }
            
            LoadCountsAndGraphs();
        }
        
        /// <summary>
        /// The view model navigation gave the page; kept when the page leaves the screen and
        /// drops its BindingContext, so that it shows it again when it is back.
        /// </summary>
        private ActionReportViewModel ViewModel { get; set; }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            // The `as` cast gives null for a null or foreign BindingContext, and `??` then keeps
            // the earlier view model. When OnAppearing reassigns the same object, the property is
            // unchanged.
            ViewModel = BindingContext as ActionReportViewModel ?? ViewModel;
        }
        
        /// <summary>
        /// Fills the coloured bar container and the four count labels, each at most once while its
        /// cached field is non-null. Both branches dereference ViewModel, so a view model must
        /// already be set.
        /// </summary>
        private async Task LoadCountsAndGraphs()
        {
            if (_gridCounts == null)
            {
                _gridCounts = await ViewModel.GetNumberColumnDivider();
                
                if (_gridCounts != null)
                {
                    // Clears existing children before refilling, then waits 50 ms between the
                    // clear and the first add.
                    Container.Children.Clear();
                    await Task.Delay(TimeSpan.FromMilliseconds(50));
                    
                    // Each child is a plain coloured Grid with no explicit row or column, shown
                    // only when its count condition holds. The grey one is hidden only when
                    // CountNr is exactly 100, while the red one shows for any CountNr above 0.
                    Container.Children.Add(new Grid
                    {
                        BackgroundColor = (Color) Application.Current.Resources[ColorResource.RedColor],
                        IsVisible = _gridCounts.CountNr > 0
                    });
                    Container.Children.Add(new Grid
                    {
                        BackgroundColor = (Color) Application.Current.Resources[ColorResource.GrayColor],
                        IsVisible = _gridCounts.CountNr != 100
                    });
                    
                    Container.Children.Add(new Grid
                    {
                        BackgroundColor = (Color) Application.Current.Resources[ColorResource.YellowColor],
                        IsVisible = _gridCounts.CountPr > 0
                    });
                    
                    Container.Children.Add(new Grid
                    {
                        BackgroundColor = (Color) Application.Current.Resources[ColorResource.OrangeColor],
                        IsVisible = _gridCounts.CountAo > 0
                    });
                    Container.Children.Add(new Grid
                    {
                        BackgroundColor = (Color) Application.Current.Resources[ColorResource.BlueColor],
                        IsVisible = _gridCounts.CountLoc > 0
                    });
                    Container.Children.Add(new Grid
                    {
                        BackgroundColor = (Color) Application.Current.Resources[ColorResource.PurpleColor],
                        IsVisible = _gridCounts.CountOp > 0
                    });
                    Container.Children.Add(new Grid
                    {
                        BackgroundColor = (Color) Application.Current.Resources[ColorResource.GreenColor],
                        IsVisible = _gridCounts.CountNv > 0
                    });
                    
                    Container.Children.Add(new Grid
                    {
                        BackgroundColor = (Color) Application.Current.Resources[ColorResource.LightOrangeColor],
                        IsVisible = _gridCounts.CountReO > 0
                    });
                    Container.Children.Add(new Grid
                    {
                        BackgroundColor = (Color) Application.Current.Resources[ColorResource.VioletColor],
                        IsVisible = _gridCounts.CountHld > 0
                    });
                    // Red is used a second time here, for CountExp, as well as for CountNr above.
                    Container.Children.Add(new Grid
                    {
                        BackgroundColor = (Color) Application.Current.Resources[ColorResource.RedColor],
                        IsVisible = _gridCounts.CountExp > 0
                    });
                    
                    Container.Children.Add(new Grid
                    {
                        BackgroundColor = (Color) Application.Current.Resources[ColorResource.PinkColor],
                        IsVisible = _gridCounts.CountClo > 0
                    });

                    // Runs after all eleven children are added, so every one of them gets a column
                    // span of 5.
                    foreach (var child in Container.Children)
                        Grid.SetColumnSpan(child, 5);
                }
            }

            if (_numberCounts == null)
            {
                _numberCounts = await ViewModel.GetNumberCounts();

                if (_numberCounts != null)
                {
                    // Each label shows the raw count through ToString, with no thousands
                    // formatting, unlike the status bar labels.
                    OverdueCountLabel.Text = _numberCounts.OverdueCount.ToString();
                    ToClarifyCountLabel.Text = _numberCounts.ToClarifyCount.ToString();
                    NotValidatedCountLabel.Text = _numberCounts.NotValidatedCount.ToString();
                    ClosedCountLabel.Text = _numberCounts.ClosedCount.ToString();
                }
            }
        }

        /// <inheritdoc/>
        protected override async void OnAppearing()
        {
            // BindingContext is restored before loading, because OnDisappearing set it to null and
            // the ViewModel property kept the reference.
            base.OnAppearing();
            BindingContext = ViewModel;
            // Counts come first, then chart data; the chart delegates are set only after both
            // awaits finish.
            await LoadCountsAndGraphs();
            
            await HandleData();
            
            SfCartesianChart1.Delegate = this;
            SfCartesianChart2.Delegate = this;
            SfCartesianChart3.Delegate = this;
            SfCartesianChart4.Delegate = this;
            SfCartesianChart5.Delegate = this;
        }

        private Task HandleData()
        {
            // Starts all five chart loads at once and completes when every one of them has
            // finished.
            return Task.WhenAll(
                ViewModel.LoadDataForType1Charts(),
                ViewModel.LoadDataForType2Charts(),
                ViewModel.LoadDataForType3Charts(),
                ViewModel.LoadDataForType4Charts(),
                ViewModel.LoadDataForType5Charts()
            ).WithTaskCompletionSource();
        }

        /// <inheritdoc/>
        protected override async void OnDisappearing()
        {
            // Disposes the view model and unbinds the page only when a view model exists; the
            // ViewModel property itself is not cleared.
            base.OnDisappearing();

            if (ViewModel != null)
            {
                ViewModel.Dispose();

                BindingContext = null;
            }
        }

        /// <summary>
        /// Reloads only the type-2 charts when a month picker loses focus. Other senders are
        /// ignored.
        /// </summary>
        private void MonthPicker_Unfocused(object sender, FocusEventArgs e)
        {
            if (sender is NoHintDatePicker picker)
            {
                // The task is discarded, so the handler returns at once and does not wait for the
                // reload.
                _ = ViewModel.LoadDataForType2Charts(picker.Date);
            }
        }

        /// <summary>
        /// Each row is a two-column grid: a star column holding the name over a faint percentage
        /// bar, and a 50-unit column holding CountNr. A 1-unit second row spanning both columns
        /// draws the separator line.
        /// </summary>
        private DataTemplate CreateCountRowTemplate()
        {
            return new DataTemplate(() =>
            {
                // Resources are resolved inside the factory, so the lookup runs again for each row
                // created.
                var percentConverter = (IValueConverter) GetResource("PercentToGridLengthConverter");

                var filledColumn = new ColumnDefinition();
                filledColumn.SetBinding(ColumnDefinition.WidthProperty,
                    new Binding("PercentageRelative", converter: percentConverter));

                // Same PercentageRelative binding as filledColumn, distinguished only by the
                // "False" converter parameter.
                var remainingColumn = new ColumnDefinition();
                remainingColumn.SetBinding(ColumnDefinition.WidthProperty,
                    new Binding("PercentageRelative", converter: percentConverter, converterParameter: "False"));

                var percentageGrid = new Grid
                {
                    Padding = new Thickness(0, 3, 10, 3),
                    ColumnDefinitions = { filledColumn, remainingColumn }
                };
                // No column is set, so the blue 10%-opacity fill occupies the first,
                // PercentageRelative-sized column.
                percentageGrid.Children.Add(new Grid
                {
                    BackgroundColor = (Color) GetResource("BlueColor"),
                    Opacity = 0.1
                });

                var nameLabel = new Label
                {
                    Padding = new Thickness(10, 0, 0, 0),
                    FontSize = 12,
                    HorizontalOptions = LayoutOptions.Start
                };
                Grid.SetRow(nameLabel, 0);
                nameLabel.SetBinding(Label.TextProperty, "Name");

                var nameGrid = new Grid();
                // The name label is added after the bar so it draws on top of it within the same
                // cell.
                nameGrid.Children.Add(percentageGrid);
                nameGrid.Children.Add(nameLabel);

                var countLabel = new Label
                {
                    FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                    HorizontalOptions = LayoutOptions.Start
                };
                Grid.SetRow(countLabel, 0);
                Grid.SetColumn(countLabel, 1);
                countLabel.SetBinding(Label.TextProperty, "CountNr");

                var separator = new Grid
                {
                    BackgroundColor = (Color) GetResource("BackgroundColor")
                };
                Grid.SetRow(separator, 1);
                Grid.SetColumnSpan(separator, 2);

                var row = new Grid
                {
                    ColumnSpacing = 0,
                    RowSpacing = 0,
                    RowDefinitions =
                    {
                        new RowDefinition { Height = GridLength.Star },
                        new RowDefinition { Height = 1 }
                    },
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = GridLength.Star },
                        new ColumnDefinition { Width = 50 }
                    }
                };
                row.Children.Add(nameGrid);
                row.Children.Add(countLabel);
                row.Children.Add(separator);

                return row;
            });
        }

        /// <summary>
        /// Looks in the page's own resources first. The application dictionary's indexer throws for
        /// a key it lacks, rather than returning null.
        /// </summary>
        private object GetResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;

            return Application.Current.Resources[key];
        }

		/// <summary>
		/// Builds a ViewCell whose grid is placed in column 1 and holds a single title-sized label
		/// bound to Name.
		/// </summary>
		private sealed class NameCellTemplate
		{
			internal object LoadDataTemplate()
			{
				var grid = new Grid
				{
					Padding = new Thickness(10, 6, 0, 6),
					RowSpacing = 1,
					VerticalOptions = LayoutOptions.Center
				};
				// The column attached property only matters if the cell's grid ends up inside a
				// parent Grid.
				Grid.SetColumn(grid, 1);

				var label = new Label
				{
					FontSize = Device.GetNamedSize(NamedSize.Title, typeof(Label)),
					HorizontalOptions = LayoutOptions.Start,
					StyleClass = new List<string> { "light" },
					TextColor = Color.Black,
					VerticalOptions = LayoutOptions.CenterAndExpand,
					VerticalTextAlignment = TextAlignment.Center
				};
				label.SetBinding(Label.TextProperty, "Name");

				grid.Children.Add(label);

				return new ViewCell { View = grid };
			}
		}
    }
}
