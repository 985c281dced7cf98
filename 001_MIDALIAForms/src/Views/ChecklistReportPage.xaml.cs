/*
 * Builds, in code, the item templates for the four Syncfusion list views on a checklist report
 * page and sets their sizing. The constructor assigns each list view a template factory, so a new
 * loader object builds a fresh Grid tree every time the list realizes an item. Each tree binds to
 * properties of the item, such as CountNr, CalculatedPercentage or PercentageActionDone, and looks
 * up fonts, colors and converters as resources. Horizontal progress bars are built from two grid
 * columns bound to the same percentage. One converter call gives the filled width, and a second
 * call with the parameter "False" gives the remainder. ReportCountTemplate and the page-level
 * lookup tolerate missing resource keys. SectionTemplateLoader and ax use indexers or casts that
 * can throw when a key is missing.
 */
#pragma warning disable IDE0044

using MIDALIA.Core.Interfaces.Utils;
using MIDALIA.Forms.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Collections.Generic;
using Syncfusion.XForms.Border;
using MIDALIA.Forms.Controls;
using MIDALIA.Forms.Services;
using Syncfusion.SfChart.XForms;
using Xamarin.Essentials;
using MIDALIA.Api.Models;
using MIDALIA.Core.Helpers;
using MIDALIA.Core.Models;
using MIDALIA.Core.Models.Checklists;
using MIDALIA.Core.ViewModels.Reports;
using MIDALIA.Forms.Resources;
using Syncfusion.SfPdfViewer.XForms;

namespace MIDALIA.Forms.Views
{
    [XamlCompilationAttribute(XamlCompilationOptions.Compile)]
    public partial class ChecklistReportPage : ContentPage, IViewResizer
    {
        /// <summary>
        /// InitializeComponent must run first because the list views named in XAML are null until
        /// it does. Sizing is applied last, after every template is set.
        /// </summary>
        public ChecklistReportPage()
        {
            InitializeComponent();
            HowOftenChecklistListView.ItemTemplate = new DataTemplate(() => new ReportCountTemplate().LoadDataTemplate());
            HowDidWePerformListView.ItemTemplate = CreateTaskPerformBarsTemplate();
            Top5DeviationsListView.ItemTemplate = new DataTemplate(() => new SectionTemplateLoader().LoadDataTemplate());
            // The page itself is the only entry in parentValues, so ax looks up its resources in
            // the page's Resources before falling back to the application's.
            DoWeFollowUpDeviationsListView.ItemTemplate = new DataTemplate(() => new ax { parentValues = new object[] { this } }.LoadDataTemplate());
            RecalculateViewElementsPositions();
        }

        /// <summary>
        /// Only assigns fixed values, so calling it again through IViewResizer gives the same
        /// layout. The two deviation lists size each row to its content, while the two bar lists
        /// keep a fixed item size of 145.
        /// </summary>
        public void RecalculateViewElementsPositions()
        {
            Top5DeviationsListView.AutoFitMode = Syncfusion.ListView.XForms.AutoFitMode.DynamicHeight;
            DoWeFollowUpDeviationsListView.AutoFitMode = Syncfusion.ListView.XForms.AutoFitMode.DynamicHeight;

            Q3Header.Padding = 10;
            Q4Header.Padding = 10;

            HowOftenChecklistListView.ItemSize = 145;
            HowDidWePerformListView.ItemSize = 145;
        }

        /// <summary>
        /// Builds one vertical count bar, with a blue filled part, a white count label and a
        /// subscript label underneath.
        /// </summary>
        private sealed class ReportCountTemplate
        {
            internal object LoadDataTemplate()
            {
                // A single 25-unit column keeps each bar narrow. The star row holds the bar and
                // the 15-unit row holds the subscript.
                var grid = new Grid
                {
                    HorizontalOptions = LayoutOptions.Center
                };
                // Marked headless so the grid only lays out its children and adds no native view
                // of its own. It sets no background.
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

                // Both row heights bind to the whole item through ReportsCountConverter, with
                // parameters "All" and "Count". countBorder sits in the second row, so the blue
                // fill is exactly as tall as the "Count" row, and the "All" row is the empty space
                // above it.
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
                Grid.SetRow(countBorder, 1);
                // The pattern match skips the assignment when the key is missing or the value is
                // not a Color, leaving the border's default background.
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
                // The item's CountNr goes through AboveThousandsConverter before it is shown.
                countLabel.SetBinding(Label.TextProperty,
                    new Binding("CountNr", converter: FindResource("AboveThousandsConverter") as IValueConverter));

                countBorder.Content = countLabel;
                barGrid.Children.Add(countBorder);
                outerBorder.Content = barGrid;
                grid.Children.Add(outerBorder);

                var subscriptLabel = new Label
                {
                    FontFamily = FindResource("RobotoLight") as string,
                    HorizontalOptions = LayoutOptions.Center,
                    LineBreakMode = LineBreakMode.NoWrap,
                    StyleClass = new List<string> { "fs-8" },
                    VerticalOptions = LayoutOptions.Start
                };
                // Row 1 of the outer grid places the subscript directly under the bar.
                Grid.SetRow(subscriptLabel, 1);
                subscriptLabel.SetBinding(Label.TextProperty, new Binding("Subscript"));
                grid.Children.Add(subscriptLabel);

                return grid;
            }

            /// <summary>
            /// Returns null when there is no current application, it has no resources, or the key
            /// is absent. Callers use "as" and pattern matching, so a missing key leaves a property
            /// unset instead of throwing.
            /// </summary>
            private static object FindResource(string key)
            {
                object value = null;
                Application.Current?.Resources?.TryGetValue(key, out value);
                return value;
            }
        }

        /// <summary>
        /// The whole item, bound with ".", goes into TaskPerformBars.CountsProperty. The control
        /// draws the bars from that value.
        /// </summary>
        private DataTemplate CreateTaskPerformBarsTemplate()
        {
            return new DataTemplate(() =>
            {
                var bars = new TaskPerformBars();
                bars.SetBinding(TaskPerformBars.CountsProperty, ".");
                return bars;
            });
        }

		private sealed partial class SectionTemplateLoader
		{
			#region DataTemplate

			/// <summary>
			/// Root layout: a star-sized left column holds the section name over a progress bar, a
			/// 50-unit right column holds the count, and a 1-unit second row acts as a separator.
			/// </summary>
			internal object LoadDataTemplate()
			{
				var percentToGridLengthConverter = (Xamarin.Forms.IValueConverter)GetResource("PercentToGridLengthConverter");
				// Bindings that use this source walk up the visual tree to the ChecklistReportPage
				// and read TaskStatus from the page's BindingContext, not from the item. Every row
				// therefore gets the same color and opacity, and these only resolve once the cell
				// is attached under the page.
				var pageSource = new Xamarin.Forms.RelativeBindingSource(Xamarin.Forms.RelativeBindingSourceMode.FindAncestor, typeof(ChecklistReportPage));

				var SectionTemplate_Root = new Xamarin.Forms.Grid
				{
					ColumnSpacing = 0,
					RowSpacing = 0
				};
				Xamarin.Forms.CompressedLayout.SetIsHeadless(SectionTemplate_Root, true);
				SectionTemplate_Root.RowDefinitions.Add(new Xamarin.Forms.RowDefinition { Height = new Xamarin.Forms.GridLength(1, Xamarin.Forms.GridUnitType.Star) });
				SectionTemplate_Root.RowDefinitions.Add(new Xamarin.Forms.RowDefinition { Height = new Xamarin.Forms.GridLength(1) });
				SectionTemplate_Root.ColumnDefinitions.Add(new Xamarin.Forms.ColumnDefinition { Width = new Xamarin.Forms.GridLength(1, Xamarin.Forms.GridUnitType.Star) });
				SectionTemplate_Root.ColumnDefinitions.Add(new Xamarin.Forms.ColumnDefinition { Width = new Xamarin.Forms.GridLength(50) });

				var SectionTemplate_Header = new Xamarin.Forms.Grid();
				Xamarin.Forms.CompressedLayout.SetIsHeadless(SectionTemplate_Header, true);

				var SectionTemplate_ProgressBorder = new Xamarin.Forms.Grid
				{
					Padding = new Xamarin.Forms.Thickness(0, 3, 10, 3)
				};
				Xamarin.Forms.CompressedLayout.SetIsHeadless(SectionTemplate_ProgressBorder, true);

				// Both columns bind to CalculatedPercentage through the same converter. The second
				// passes "False", so together they split the row width into a filled part and a
				// remainder.
				var SectionTemplate_ProgressIndicatorColumn = new Xamarin.Forms.ColumnDefinition();
				SectionTemplate_ProgressIndicatorColumn.SetBinding(Xamarin.Forms.ColumnDefinition.WidthProperty, new Xamarin.Forms.Binding("CalculatedPercentage", converter: percentToGridLengthConverter));
				SectionTemplate_ProgressBorder.ColumnDefinitions.Add(SectionTemplate_ProgressIndicatorColumn);

				var SectionTemplate_ProgressIndicatorColumn_1 = new Xamarin.Forms.ColumnDefinition();
				SectionTemplate_ProgressIndicatorColumn_1.SetBinding(Xamarin.Forms.ColumnDefinition.WidthProperty, new Xamarin.Forms.Binding("CalculatedPercentage", converter: percentToGridLengthConverter, converterParameter: "False"));
				SectionTemplate_ProgressBorder.ColumnDefinitions.Add(SectionTemplate_ProgressIndicatorColumn_1);

				// This view has no column set, so it stays in column 0. Its width, and so the
				// visible bar length, is the filled column.
				var SectionTemplate_ProgressIndicatorView = new Xamarin.Forms.Grid();
				SectionTemplate_ProgressIndicatorView.SetBinding(Xamarin.Forms.VisualElement.BackgroundColorProperty, new Xamarin.Forms.Binding("BindingContext.TaskStatus", converter: (Xamarin.Forms.IValueConverter)GetResource("StatusToColorConverter"), source: pageSource));
				SectionTemplate_ProgressIndicatorView.SetBinding(Xamarin.Forms.VisualElement.OpacityProperty, new Xamarin.Forms.Binding("BindingContext.TaskStatus", converter: (Xamarin.Forms.IValueConverter)GetResource("StatusToOpacityConverter"), source: pageSource));
				SectionTemplate_ProgressBorder.Children.Add(SectionTemplate_ProgressIndicatorView);
				SectionTemplate_Header.Children.Add(SectionTemplate_ProgressBorder);

				// The label goes into the same header grid as the progress bar, so the name is
				// drawn over the bar, inset 10 units from the left.
				var SectionTemplate_NameLabel = new Xamarin.Forms.Label
				{
					Padding = new Xamarin.Forms.Thickness(10, 0, 0, 0),
					FontSize = 12,
					HorizontalOptions = Xamarin.Forms.LayoutOptions.Start,
					VerticalOptions = Xamarin.Forms.LayoutOptions.Center
				};
				Xamarin.Forms.Grid.SetRow(SectionTemplate_NameLabel, 0);
				SectionTemplate_NameLabel.SetDynamicResource(Xamarin.Forms.Label.FontFamilyProperty, "RobotoRegular");
				SectionTemplate_NameLabel.SetBinding(Xamarin.Forms.Label.TextProperty, "Name");
				SectionTemplate_NameLabel.SetDynamicResource(Xamarin.Forms.Label.TextColorProperty, "DarkerGreyColor");
				SectionTemplate_Header.Children.Add(SectionTemplate_NameLabel);
				SectionTemplate_Root.Children.Add(SectionTemplate_Header);

				// Column 1 is the fixed 50-unit column on the right. The count text uses the
				// RedColor dynamic resource.
				var SectionTemplate_CountLabel = new Xamarin.Forms.Label
				{
					FontSize = Xamarin.Forms.Device.GetNamedSize(Xamarin.Forms.NamedSize.Medium, typeof(Xamarin.Forms.Label)),
					HorizontalOptions = Xamarin.Forms.LayoutOptions.Center,
					VerticalOptions = Xamarin.Forms.LayoutOptions.Center
				};
				Xamarin.Forms.Grid.SetRow(SectionTemplate_CountLabel, 0);
				Xamarin.Forms.Grid.SetColumn(SectionTemplate_CountLabel, 1);
				SectionTemplate_CountLabel.SetDynamicResource(Xamarin.Forms.Label.FontFamilyProperty, "RobotoRegular");
				SectionTemplate_CountLabel.SetBinding(Xamarin.Forms.Label.TextProperty, "CountNr");
				SectionTemplate_CountLabel.SetDynamicResource(Xamarin.Forms.Label.TextColorProperty, "RedColor");
				SectionTemplate_Root.Children.Add(SectionTemplate_CountLabel);

				// Spans both columns in the 1-unit row and takes the BackgroundColor resource, so
				// it draws as a thin divider between rows.
				var SectionTemplate_ContentWrapper = new Xamarin.Forms.Grid();
				Xamarin.Forms.Grid.SetRow(SectionTemplate_ContentWrapper, 1);
				Xamarin.Forms.Grid.SetColumnSpan(SectionTemplate_ContentWrapper, 2);
				SectionTemplate_ContentWrapper.SetDynamicResource(Xamarin.Forms.VisualElement.BackgroundColorProperty, "BackgroundColor");
				SectionTemplate_Root.Children.Add(SectionTemplate_ContentWrapper);

				return SectionTemplate_Root;
			}

			/// <summary>
			/// Uses the indexer directly. A missing key raises KeyNotFoundException, and a null
			/// Application.Current raises NullReferenceException. The explicit converter casts in
			/// LoadDataTemplate also throw if a resource has another type.
			/// </summary>
			private static object GetResource(string key)
			{
				return Xamarin.Forms.Application.Current.Resources[key];
			}

			#endregion
		}

        private sealed partial class ax {
            /// <summary>
            /// Searched in array order before the application resources. A null array skips
            /// straight to the application lookup.
            /// </summary>
            internal object[] parentValues;

            /// <summary>
            /// Three columns: 70 units for ActionCount, 70 for ActionDoneCount, and the rest for a
            /// progress bar. A 1-unit second row holds the separator.
            /// </summary>
            internal object LoadDataTemplate() {
                Grid grid = new Grid {
                    ColumnSpacing = 0,
                    RowSpacing = 0,
                };
                CompressedLayout.SetIsHeadless(grid, true);
                grid.RowDefinitions.Add(new RowDefinition {
                    Height = GridLength.Star,
                });
                grid.RowDefinitions.Add(new RowDefinition {
                    Height = new GridLength(1),
                });
                grid.ColumnDefinitions.Add(new ColumnDefinition {
                    Width = new GridLength(70),
                });
                grid.ColumnDefinitions.Add(new ColumnDefinition {
                    Width = new GridLength(70),
                });
                grid.ColumnDefinitions.Add(new ColumnDefinition {
                    Width = GridLength.Star,
                });

                // The Color casts unbox the lookup result, so a missing DarkGreyColor, GreyColor,
                // GreenColor or BackgroundColor key returns null and the cast throws. A missing
                // font key only leaves FontFamily null.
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

                // The 30-unit left padding keeps the bar clear of the two count columns.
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

                // Same two-column split as the section template, here driven by
                // PercentageActionDone. The green bar sits in the first, filled column.
                ColumnDefinition doneColumn = new ColumnDefinition();
                doneColumn.SetBinding(ColumnDefinition.WidthProperty, new Binding("PercentageActionDone",
                    converter: (IValueConverter)GetStaticResource("PercentToGridLengthConverter")));
                progressGrid.ColumnDefinitions.Add(doneColumn);

                ColumnDefinition remainingColumn = new ColumnDefinition();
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
                // The value is formatted with a percent sign, so an item with PercentageActionDone
                // 40 shows "40%" inside the green bar.
                percentageLabel.SetBinding(Label.TextProperty, new Binding("PercentageActionDone", stringFormat: "{0}%"));

                doneBar.Children.Add(percentageLabel);
                progressGrid.Children.Add(doneBar);
                progressBorder.Content = progressGrid;
                progressContainer.Children.Add(progressBorder);
                grid.Children.Add(progressContainer);

                // Fills row 1 across all three columns and acts as the divider under each item.
                Grid separator = new Grid {
                    BackgroundColor = (Color)GetStaticResource("BackgroundColor"),
                };
                Grid.SetRow(separator, 1);
                Grid.SetColumnSpan(separator, 3);
                grid.Children.Add(separator);

                return grid;
            }

            /// <summary>
            /// Returns the first match found in a VisualElement entry of parentValues and skips
            /// entries that are not VisualElements. It then tries the application resources and
            /// returns null if neither has the key.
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

		/// <summary>
		/// Creates a template whose cells are ViewCells showing the item's Name in a Title-sized
		/// label, inside a padded grid.
		/// </summary>
		public DataTemplate LoadDataTemplate ()
		{
			return new DataTemplate (() =>
			{
				var label = new Label
				{
					FontSize = Device.GetNamedSize (NamedSize.Title, typeof(Label)),
					TextColor = Color.Black,
					VerticalOptions = LayoutOptions.CenterAndExpand,
					VerticalTextAlignment = TextAlignment.Center
				};
				// When the key is not found, the label keeps the platform default font.
				if (TryFindResource ("RobotoLight", out var fontFamily))
					label.FontFamily = (string)fontFamily;
				label.SetBinding (Label.TextProperty, "Name");

				var grid = new Grid
				{
					Padding = new Thickness (10.0, 6.0, 0.0, 6.0),
					RowSpacing = 1.0,
					VerticalOptions = LayoutOptions.Center,
					Children = { label }
				};
				Grid.SetColumn (grid, 1);

				return new ViewCell { View = grid };
			});
		}

		/// <summary>
		/// Looks in the page's own Resources first, then in the application's. The explicit null
		/// assignment is needed because, when Resources is null, the first TryGetValue never runs
		/// and the out value would otherwise be unassigned on the fallback path.
		/// </summary>
		private bool TryFindResource (string key, out object value)
		{
			if (Resources != null && Resources.TryGetValue (key, out value))
				return true;

			value = null;
			var appResources = Application.Current?.Resources;
			return appResources != null && appResources.TryGetValue (key, out value);
		}
    }
}
