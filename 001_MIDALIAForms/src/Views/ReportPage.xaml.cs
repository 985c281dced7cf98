using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using MIDALIA.Core.Interfaces.Utils;

namespace MIDALIA.Forms.Views
{
    public partial class ReportPage : ContentPage, IViewResizer
    {
        public ReportPage()
        {
            InitializeComponent();
        }

        public void RecalculateViewElementsPositions()
        {
            // Only the first block is measured; its widest label sets the label column width for
            // all three blocks so their columns line up.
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

                // Every child grid must hold a Label with ClassId "LongTextLabel"; otherwise
                // FirstOrDefault yields null here.
                columnSizes.Add(textMeter.MeasureTextSize(longTextLabel.Text, longTextLabel.FontSize, null).Item1);
            }

            // Max throws when the grid has no child grids.
            var maxSize = columnSizes.Max();

            return maxSize;
        }

        private void SetColumnWidthForGrid(Grid grid, double width)
        {
            foreach (var itemGrid in grid.Children.OfType<Grid>())
            {
                itemGrid.ColumnDefinitions.First().Width = new GridLength(width);
            }
        }
    }
}
