/*
 * Lays out a report page whose label grids share one first-column width and whose bottom grid
 * rearranges between landscape and portrait. The parameterless constructor measures each
 * "LongTextLabel" in the first label grid through a dependency-service text meter. It applies the
 * largest width to the first column of every item grid in three label grids. Each size allocation
 * picks an orientation by comparing width with height, repositions the grids, then rebuilds the
 * tree view's item template.
 */
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using MIDALIA.Core.Interfaces.Utils;
using System;
using Xamarin.Forms.Xaml;
using MIDALIA.Core.ViewModels.Reports;

namespace MIDALIA.Forms.Views
{
    [XamlCompilation(XamlCompilationOptions.Skip)]
    public partial class ReportPage : ContentPage, IViewResizer
    {
        public ReportPage()
        {
            InitializeComponent();
            // Only this constructor sizes the label columns; the view-model constructor below
            // skips this step.
            RecalculateViewElementsPositions();
        }

        /// <summary>
        /// The layout follows the screen's orientation: landscape when wider than high.
        /// </summary>
        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            // For example, an allocation of 800 by 400 counts as landscape, and 400 by 800 as
            // portrait.
            ChangeLabelsGridOrientation(width > height ? DisplayOrientation.Landscape : DisplayOrientation.Portrait, AppTheme.Unspecified);
        }

        public void RecalculateViewElementsPositions()
        {
            // The width measured in the first label grid alone is reused for all three, so their
            // first columns line up.
            var labelWidth = GetMaxLabelWidthForGrid(LabelsGridQ1);

            SetColumnWidthForGrid(LabelsGridQ1, labelWidth);
            SetColumnWidthForGrid(LabelsGridQ2, labelWidth);
            SetColumnWidthForGrid(LabelsGridQ3, labelWidth);
            GridQ4.RowSpacing = 5;
        }

        private double GetMaxLabelWidthForGrid(Grid grid)
        {
            var textMeter = DependencyService.Get<ITextMeter>();
            var columnSizes = new System.Collections.Generic.List<double>();

            foreach (var itemGrid in grid.Children.OfType<Grid>())
            {
                var longTextLabel = itemGrid.Children
                .Where(c => c.ClassId == "LongTextLabel")
                .OfType<Label>()
                .FirstOrDefault();

                // Each child Grid is expected to hold a Label with ClassId "LongTextLabel"; the
                // first item of the measured tuple is taken as its width.
                columnSizes.Add(textMeter.MeasureTextSize(longTextLabel.Text, longTextLabel.FontSize, null).Item1);
            }

            // Max throws on an empty list, so the grid must contain at least one child Grid.
            var maxSize = columnSizes.Max();

            return maxSize;
        }

        private void SetColumnWidthForGrid(Grid grid, double width)
        {
            foreach (var itemGrid in grid.Children.OfType<Grid>())
            {
                // For example, a measured maximum of 180 gives every item grid's first column an
                // absolute width of 180.
                itemGrid.ColumnDefinitions.First().Width = new GridLength(width);
            }
        }

        public ReportPage(ReportPageViewModel vm)
        {
            InitializeComponent();

            BindingContext = vm;
        }

        public void ChangeLabelsGridOrientation(DisplayOrientation orientation, AppTheme appTheme)
        {
            if (orientation.Equals(DisplayOrientation.Landscape))
            {
                // Landscape uses one 215-wide column and stacks the label grid, the 30-day total
                // and the third label grid in rows 0, 1 and 2.
                GridQ4.ColumnDefinitions.Clear();
                GridQ4.ColumnDefinitions.Add(new ColumnDefinition() { Width = 215 });

                Grid.SetRow(LabelsGridQ2, 0);
                Grid.SetRow(Tasks30DayTotal, 1);
                Grid.SetColumn(Tasks30DayTotal, 0);

                Grid.SetRow(LabelsGridQ3, 2);
                Grid.SetColumn(LabelsGridQ3, 0);
            }
            else
            {
                // Portrait uses two 120-wide columns: the total sits in row 0, column 1, the
                // second label grid drops to row 1, and the third spans both columns in row 2.
                GridQ4.ColumnDefinitions.Clear();
                GridQ4.ColumnDefinitions.Add(new ColumnDefinition() { Width = 120 });
                GridQ4.ColumnDefinitions.Add(new ColumnDefinition() { Width = 120 });

                Grid.SetRow(LabelsGridQ2, 1);
                Grid.SetRow(Tasks30DayTotal, 0);
                Grid.SetColumn(Tasks30DayTotal, 1);

                Grid.SetRow(LabelsGridQ3, 2);
                Grid.SetColumn(LabelsGridQ3, 0);
                Grid.SetColumnSpan(LabelsGridQ3, 2);
            }
            // Runs on every size change, so the tree template is rebuilt each time the layout
            // moves.
            RefreshTree();
        }

        public void RefreshTree()
        {
            // The source is held and reassigned after the template changes, so existing items are
            // recreated with the new template.
            var tempSource = treeView.ItemsSource;
            treeView.ItemTemplate = new DataTemplate(() =>
            {
                var label = new Label
                {
                    FontFamily = (string)Application.Current.Resources["RobotoLight"],
                    FontSize = Device.GetNamedSize(NamedSize.Title, typeof(Label)),
                    TextColor = Color.Black,
                    VerticalTextAlignment = TextAlignment.Center,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                };
                // Binds each row's label to Content.Name on that item's binding context.
                label.SetBinding(Label.TextProperty, "Content.Name");

                var grid = new Grid
                {
                    Padding = new Thickness(10, 6, 0, 6),
                    RowSpacing = 1,
                    VerticalOptions = LayoutOptions.Center,
                    Children =
                    {
                        label
                    }
                };
                // Sets the row grid's column as an attached property for whatever parent hosts it.
                Grid.SetColumn(grid, 1);

                return new ViewCell
                {
                    View = grid
                };
            });
            treeView.ItemsSource = tempSource;
        }
    }
}
