using System;
using System.Globalization;
using Xamarin.Forms;

namespace MIDALIA.Forms.Converters
{
    /// <summary>
    /// A percentage (0-100) as a star size, so that a bar's filled part takes that share; with the
    /// parameter "False" (any case), the remaining 100 - percentage for the empty part.
    /// </summary>
    public class PercentToGridLengthConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var percent = Math.Min(Math.Max(System.Convert.ToDouble(value ?? 0, CultureInfo.InvariantCulture), 0), 100);
            var filled = !(bool.TryParse(parameter?.ToString(), out var expected) && !expected);
            return new GridLength(filled ? percent : 100 - percent, GridUnitType.Star);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }
}
