/*
 * Rebuilds a one-row grid from Counts each time the property is replaced. Statuses with no tasks
 * are dropped, and each remaining item gets a star column sized by its NrOfItems and a label
 * showing that number over its status colour. Star widths make each column's share proportional,
 * so counts 3 and 1 give three quarters and one quarter.
 */
using System.Collections.Generic;
using System.Linq;
using MIDALIA.Core.Models.Tasks;
using MIDALIA.Forms.Classes;
using Xamarin.Forms;

namespace MIDALIA.Forms.Controls
{
    /// <summary>
    /// One row of bars for the task counts of a report item: a bar per status with tasks, as wide
    /// as its share and coloured as the status, showing its count.
    /// </summary>
    public class TaskPerformBars : ContentView
    {
        public static readonly BindableProperty CountsProperty = BindableProperty.Create(nameof(Counts), typeof(IEnumerable<TaskOverviewReportItemModel>), typeof(TaskPerformBars),
            propertyChanged: (b, o, n) => ((TaskPerformBars)b).UpdateBars());

        private readonly Grid bars = new Grid { ColumnSpacing = 0 };

        public TaskPerformBars()
        {
            Content = bars;
        }

        public IEnumerable<TaskOverviewReportItemModel> Counts
        {
            get => (IEnumerable<TaskOverviewReportItemModel>)GetValue(CountsProperty);
            set => SetValue(CountsProperty, value);
        }

        private void UpdateBars()
        {
            // Children and columns are both cleared first, so no stale bars from the previous
            // Counts remain; a null Counts leaves the grid empty.
            bars.Children.Clear();
            bars.ColumnDefinitions.Clear();
            foreach (var count in Counts?.Where(x => x.NrOfItems > 0) ?? Enumerable.Empty<TaskOverviewReportItemModel>())
            {
                bars.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(count.NrOfItems, GridUnitType.Star) });
                var bar = new Label
                {
                    BindingContext = count,
                    TextColor = Color.White,
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalTextAlignment = TextAlignment.Center
                };
                // The column width is fixed here from NrOfItems; only the label's text and colour
                // are bound to the item.
                bar.SetBinding(Label.TextProperty, nameof(TaskOverviewReportItemModel.NrOfItems));
                bar.SetBinding(BackgroundColorProperty, new Binding(nameof(TaskOverviewReportItemModel.TaskStatus), converter: ResourceHelper.GetValueFromResources<IValueConverter>("StatusToColorConverter")));
                // The new column is the last one, at index Count - 1.
                bars.Children.Add(bar, bars.ColumnDefinitions.Count - 1, 0);
            }
        }
    }
}
