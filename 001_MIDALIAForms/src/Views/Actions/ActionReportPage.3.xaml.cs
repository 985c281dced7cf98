using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;
using MIDALIA.Api.Models.Reporting;
using MIDALIA.Core.Constants;
using MIDALIA.Core.Helpers;
using MIDALIA.Core.Interfaces.Utils;
using MIDALIA.Core.ViewModels.Actions;
using MIDALIA.Forms.Helpers;
using SkiaSharp;
using Syncfusion.SfChart.XForms;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MIDALIA.Forms.Views.Actions
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ActionReportPage : ContentPage, IViewResizer
    {
        private ReportingGridCount? _gridCounts;
        private ReportingNumberCounts? _numberCounts;
        
        public ActionReportPage(int houseId, ReportType reportType)
        {
            InitializeComponent();

            // Drops the week option on the last day of a month: adding one day to now lands in a
            // different month only then. For example, on the 31st of January, now plus one day is
            // the 1st of February.
            if ((DateTime.Now + TimeSpan.FromDays(1)).Month != DateTime.Now.Month)
            {
                ReportTypePicker.Items.Remove(nameof(ReportType.ThisWeek));
            }
            
            // The returned task is not awaited, so the constructor finishes before the counts
            // arrive and any exception from this load is not observed here.
            LoadCountsAndGraphs();
        }
        
        private ActionReportViewModel ViewModel { get; }
        
        /// <summary>
        /// Each block runs only while its cached result is null, so a second call after a
        /// successful load does nothing; a null result from the view model leaves the cache empty
        /// and lets a later call try again.
        /// </summary>
        private async Task LoadCountsAndGraphs()
        {
            if (_gridCounts == null)
            {
                _gridCounts = await ViewModel.GetNumberColumnDivider();
                
                if (_gridCounts != null)
                {
                    // Clears the container before adding, so the bars are added once and not
                    // stacked on top of an earlier set.
                    Container.Children.Clear();
                    // The short delay after clearing comes before the new children are added.
                    await Task.Delay(TimeSpan.FromMilliseconds(50));
                    
                    // A segment is added for each count in this fixed order, and each is hidden
                    // when its count is zero so no empty colour shows.
                    Container.Children.Add(new Grid
                    {
                        BackgroundColor = (Color) Application.Current.Resources[ColorResource.RedColor],
                        IsVisible = _gridCounts.CountNr > 0
                    });
                    // The gray segment is hidden only when CountNr is exactly 100; any other
                    // value, including zero, keeps it visible.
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

                    // Every segment spans five columns of the container, so the segments overlap
                    // and each sits across the full width instead of filling a single cell.
                    foreach (var child in Container.Children)
                        Grid.SetColumnSpan(child, 5);
                }
            }

            if (_numberCounts == null)
            {
                // The four totals are written only after a non-null result; on null the labels
                // keep whatever text they had.
                _numberCounts = await ViewModel.GetNumberCounts();

                if (_numberCounts != null)
                {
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
            base.OnAppearing();
            
            // The chart data is loaded before the chart delegates are assigned, so each delegate
            // is set only after all five loads have completed.
            await HandleData();
            
            SfCartesianChart1.Delegate = this;
            SfCartesianChart2.Delegate = this;
            SfCartesianChart3.Delegate = this;
            SfCartesianChart4.Delegate = this;
            SfCartesianChart5.Delegate = this;
        }

        private Task HandleData()
        {
            // The five chart loads run at the same time, and the returned task completes only when
            // all of them have finished.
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
            base.OnDisappearing();

            // Disposes the view model and clears the binding context, so nothing on the page stays
            // bound after it leaves the screen.
            if (ViewModel != null)
            {
                ViewModel.Dispose();

                BindingContext = null;
            }
        }

        /// <summary>
        /// Only the period-2 charts are reloaded for the picked date, and the task is discarded, so
        /// the handler does not wait for the reload or observe its errors.
        /// </summary>
        private void MonthPicker_Unfocused(object sender, FocusEventArgs e)
        {
            if (sender is NoHintDatePicker picker)
            {
                _ = ViewModel.LoadDataForType2Charts(picker.Date);
            }
        }

        /// <summary>
        /// Builds one list row with the name over a tinted percentage bar in a flexible column, the
        /// count in a fixed 50-unit column, and a one-unit separator line below both.
        /// </summary>
        private DataTemplate CreateCountRowTemplate()
        {
            return new DataTemplate(() =>
            {
                var percentConverter = (IValueConverter) GetResource("PercentToGridLengthConverter");

                var filledColumn = new ColumnDefinition();
                // Both bar columns bind to the same value through one converter; the parameter
                // "False" on the second column sets it apart from the filled one.
                filledColumn.SetBinding(ColumnDefinition.WidthProperty,
                    new Binding("PercentageRelative", converter: percentConverter));

                var remainingColumn = new ColumnDefinition();
                remainingColumn.SetBinding(ColumnDefinition.WidthProperty,
                    new Binding("PercentageRelative", converter: percentConverter, converterParameter: "False"));

                var percentageGrid = new Grid
                {
                    Padding = new Thickness(0, 3, 10, 3),
                    ColumnDefinitions = { filledColumn, remainingColumn }
                };
                // The tint grid has no column set, so it stays in the first column, the filled
                // part of the bar.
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
                nameGrid.Children.Add(percentageGrid);
                // The label is added after the bar, so it is drawn on top of the bar.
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
                // The separator spans both columns so the line runs under the name and the count
                // alike.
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
        /// A key defined in the page's own resources takes precedence; any other key falls back to
        /// the application resources.
        /// </summary>
        private object GetResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;

            return Application.Current.Resources[key];
        }
    }
}
