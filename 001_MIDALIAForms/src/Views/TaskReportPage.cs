/*
 * Builds a report page whose three Syncfusion list views show task performance bars, the top
 * deviations and deviation follow-up progress. Row templates are assembled in code and bound to
 * item properties. The item sources are read from a HomeViewModel binding context each time the
 * page appears. ResizeView clears the item sources, resizes widths for the platform, then refills
 * the lists half a second later through UpdateUI. Style values come from page or application
 * resource dictionaries through two lookup helpers.
 */
using MIDALIA.Core.Interfaces.Utils;
using Xamarin.Forms;
using Xamarin.Essentials;
using System;
using MIDALIA.Core.ViewModels;
using MIDALIA.Forms.Controls;
using Xamarin.Forms.Xaml;
using Syncfusion.XForms.Border;

namespace MIDALIA.Forms.Views
{
    /// <summary>
    /// Report page xaml code behind class.
	/// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TaskReportPage : ContentPage, IViewResizer
    {
        #region constructors

        /// <summary>
        /// Instanciate the class.
		/// </summary>
        public TaskReportPage()
        {
            // This must run first: it creates the named views from XAML, and the template
            // assignments and sizing below dereference those fields.
            InitializeComponent();
            HowDidWePerformListView.ItemTemplate = LoadTaskPerformBarsTemplate();
            Top5DeviationsListView.ItemTemplate = LoadDataTemplate();
            DoWeFollowUpDeviationsListView.ItemTemplate = CreateActionProgressTemplate();
            // Item sources are not set here; they are assigned in OnAppearing, once the binding
            // context is expected to hold the report data.
            RecalculateViewElementsPositions();
        }

        /// <summary>
        /// The view model has loaded the report when navigation shows the page.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Reassigns the three item sources every time the page is shown, so returning to the
            // page picks up whatever collections the view model now holds.
            UpdateUI();
        }

        #endregion

		#region public functions
		/// <summary>
		/// Redraw or resize elements on the view.
		/// </summary>
		public void RecalculateViewElementsPositions()
		{ 
                // The performance list uses a fixed item size of 145, while the two other lists
                // size each row to its content.
                HowDidWePerformListView.ItemSize = 145;
                Top5DeviationsListView.AutoFitMode = Syncfusion.ListView.XForms.AutoFitMode.DynamicHeight;
                DoWeFollowUpDeviationsListView.AutoFitMode = Syncfusion.ListView.XForms.AutoFitMode.DynamicHeight;
                Q3Header.Padding=10;
                Q4Header.Padding=10;
        }

		#endregion

        /// <summary>
        /// Builds the row for the top deviations list. A star-width name column and a 60-unit
        /// amount column sit above a 1-unit-high separator row that spans both columns.
        /// </summary>
        DataTemplate LoadDataTemplate()
        {
            return new DataTemplate(() =>
            {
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
                // Headless layouts are not rendered as their own native views and only place their
                // children. The grids that paint a background (status bar, separator) are
                // therefore left non-headless.
                CompressedLayout.SetIsHeadless(grid, true);

                var nameGrid = new Grid();
                CompressedLayout.SetIsHeadless(nameGrid, true);

                // Both bar columns take their width from the item's CalculatedPercentage through
                // PercentToGridLengthConverter. The remainder column passes "False" as the
                // converter parameter, so the two columns split the row between the percentage and
                // what is left.
                var percentageColumn = new ColumnDefinition();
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
                // Color and opacity are bound to TaskStatus on the binding context of the element
                // named Page, not on the list item, so every row of this list shares the same
                // status color.
                statusBar.SetBinding(VisualElement.BackgroundColorProperty,
                    new Binding("BindingContext.TaskStatus", converter: (IValueConverter)GetStaticResource("StatusToColorConverter"), source: FindByName("Page")));
                statusBar.SetBinding(VisualElement.OpacityProperty,
                    new Binding("BindingContext.TaskStatus", converter: (IValueConverter)GetStaticResource("StatusToOpacityConverter"), source: FindByName("Page")));

                // The status bar takes the default column 0 of barGrid, so its width follows the
                // percentage column.
                barGrid.Children.Add(statusBar);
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

                // The name label is added to the same cell as the bar grid, so the text is drawn
                // on top of the colored bar.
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
                Grid.SetColumnSpan(separator, 2);

                grid.Children.Add(separator);

                return grid;
            });
        }

        /// <summary>
        /// Set while a resize is pending, so that calls to ResizeView during the half-second delay
        /// are ignored until the timer callback clears it.
        /// </summary>
        private bool IsResizing = false;

        private DataTemplate LoadTaskPerformBarsTemplate()
        {
            return new DataTemplate(() =>
            {
                TaskPerformBars taskPerformBar = new TaskPerformBars();
                // Binding to "." hands the whole list item, not one of its properties, to the
                // control's Counts property.
                taskPerformBar.SetBinding(TaskPerformBars.CountsProperty, new Binding("."));
                return taskPerformBar;
            });
        }

        /// <summary>
        /// Clearing the item sources before changing widths forces each list to rebuild its rows at
        /// the new size once UpdateUI refills them.
        /// </summary>
        public void ResizeView()
        {
            if (IsResizing)
            {
                return;
            }
            IsResizing = true;
            HowDidWePerformListView.ItemsSource = null;
            Top5DeviationsListView.ItemsSource = null;
            DoWeFollowUpDeviationsListView.ItemsSource = null;
            if (DeviceInfo.Platform == DevicePlatform.UWP)
            {
                // On UWP only the headers and customLabel are resized. For a page width of 800,
                // each header requests 400 and customLabel about 246.15.
                Q3Header.WidthRequest = Page.Width / 2.0;
                Q4Header.WidthRequest = Page.Width / 2.0;
                customLabel.WidthRequest = Page.Width / 3.25;
            }
            else
            {
                // On other platforms the two upper lists share the width minus a 35-unit margin.
                // For a width of 800, each requests (800 - 35) / 2 = 382.5.
                HowDidWePerformListView.WidthRequest = ((Page.Width - 35) / 2.0);
                Top5DeviationsListView.WidthRequest = ((Page.Width - 35) / 2.0);
            }
            Device.StartTimer(TimeSpan.FromSeconds(0.5), () =>
            {
                UpdateUI();

                IsResizing = false;
                // Returning false stops the timer, so the refill runs once per accepted resize.
                return false;
            });
        }

        public void UpdateUI()
        {
            // Q3Header is null until InitializeComponent has created the named views; the check
            // skips the refill in that state.
            if (Q3Header != null)
            {
                // The casts require the binding context to be a HomeViewModel; any other non-null
                // context type makes the cast throw.
                HowDidWePerformListView.ItemsSource = ((HomeViewModel)BindingContext).Top5PI;
                Top5DeviationsListView.ItemsSource = ((HomeViewModel)BindingContext).Top5Deviations;
                DoWeFollowUpDeviationsListView.ItemsSource = ((HomeViewModel)BindingContext).DoWeFollow;
            }
        }

        private void ImageButton_Clicked(System.Object sender, System.EventArgs e)
        {

        }

        /// <summary>
        /// Builds the row for the follow-up list: total action count and done count in two 70-unit
        /// columns, then a star-width progress bar, with a 1-unit separator row spanning all three
        /// columns.
        /// </summary>
        private DataTemplate CreateActionProgressTemplate()
        {
            return new DataTemplate(() =>
            {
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

                // The border's grey background shows through the remainder column, giving the bar
                // its track; the corner radius rounds both ends.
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
                // The same converter pair as the deviation bar, here driven by
                // PercentageActionDone, splits the track between the done and remaining columns.
                doneColumn.SetBinding(ColumnDefinition.WidthProperty,
                    new Binding("PercentageActionDone", converter: (IValueConverter)GetResource("PercentToGridLengthConverter")));
                progressGrid.ColumnDefinitions.Add(doneColumn);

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
                // The percentage is shown with a percent sign, for example 40 becomes "40%", in
                // white on the green done bar.
                percentageLabel.SetBinding(Label.TextProperty, new Binding("PercentageActionDone", stringFormat: "{0}%"));

                doneBar.Children.Add(percentageLabel);
                // The done bar takes column 0, the done column, and the label sits inside it, so
                // the text is centred on the filled part.
                progressGrid.Children.Add(doneBar);
                progressBorder.Content = progressGrid;
                progressContainer.Children.Add(progressBorder);
                grid.Children.Add(progressContainer, 2, 0);

                var separator = new Grid
                {
                    BackgroundColor = (Color)GetResource("BackgroundColor")
                };
                Grid.SetRow(separator, 1);
                Grid.SetColumnSpan(separator, 3);
                grid.Children.Add(separator);

                return grid;
            });
        }

        /// <summary>
        /// Looks in the page's own resources first, then falls back to the application dictionary's
        /// indexer. Unlike GetStaticResource, it has no null result of its own for a key missing
        /// from both.
        /// </summary>
        private object GetResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;

            return Application.Current.Resources[key];
        }

        private DataTemplate CreateNodeTemplate()
        {
            return new DataTemplate(LoadNodeTemplate);
        }

        /// <summary>
        /// Builds a ViewCell whose label shows the bound item's Content.Name in the RobotoLight
        /// title font.
        /// </summary>
        private object LoadNodeTemplate()
        {
            var nameLabel = new Label
            {
                FontFamily = GetStaticResource("RobotoLight") as string,
                FontSize = Device.GetNamedSize(NamedSize.Title, typeof(Label)),
                TextColor = Color.Black,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                VerticalTextAlignment = TextAlignment.Center
            };
            nameLabel.SetBinding(Label.TextProperty, "Content.Name");

            var grid = new Grid
            {
                Padding = new Thickness(10, 6, 0, 6),
                RowSpacing = 1,
                VerticalOptions = LayoutOptions.Center
            };
            // Sets column 1 as an attached property on the grid, which only takes effect if the
            // grid is placed inside a parent Grid.
            Grid.SetColumn(grid, 1);
            grid.Children.Add(nameLabel);

            return new ViewCell { View = grid };
        }

        /// <summary>
        /// Checks page resources, then application resources, and returns null when neither has the
        /// key. Callers that cast the result to Color need the key to exist, because unboxing null
        /// to a value type throws.
        /// </summary>
        private object GetStaticResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;

            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;

            return null;
        }
    }
}
