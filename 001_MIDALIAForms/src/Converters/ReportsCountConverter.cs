using System;
using System.Globalization;
using Xamarin.Forms;

namespace MIDALIA.Forms.Converters
{
    /// <summary>
    /// Splits a report bar by the item's PercentageRelative: the parameter "Count" gives the
    /// share of the count (star), "All" the rest of the bar.
    /// </summary>
    public class ReportsCountConverter : IValueConverter
    {
        private readonly PercentToGridLengthConverter percentConverter = new PercentToGridLengthConverter();

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var percent = value?.GetType().GetProperty("PercentageRelative")?.GetValue(value);
            return percentConverter.Convert(percent, targetType, "All".Equals(parameter) ? "False" : null, culture);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }
}
