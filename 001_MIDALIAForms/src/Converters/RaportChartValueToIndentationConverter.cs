using System;
using System.Globalization;
using MIDALIA.Core.Models.Reports;
using Xamarin.Forms;

namespace MIDALIA.Forms.Converters
{
    /// <summary>
    /// The padding of a stacked bar's label: a segment of 0 has no height, so its label would lie
    /// on the other segment's; the done label (first series) moves down, the to-do label
    /// (parameter "1", second series) up.
    /// </summary>
    public class RaportChartValueToIndentationConverter : IValueConverter
    {
        private const double LabelHeight = 15;

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var secondSeries = "1".Equals(parameter);
            if (!(value is ReportsCount count) || (secondSeries ? count.NrTodo : count.NrDone) != 0)
                return new Thickness(0);
            return secondSeries ? new Thickness(0, 0, 0, LabelHeight) : new Thickness(0, LabelHeight, 0, 0);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }
}
