using System;
using System.Globalization;
using Xamarin.Forms;

namespace MIDALIA.Forms.Converters
{
    /// <summary>
    /// True when the number is zero; with the parameter "False" (any case), true when it is not.
    /// </summary>
    public class ZeroToBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var isZero = System.Convert.ToDouble(value ?? 0, CultureInfo.InvariantCulture) == 0;
            return bool.TryParse(parameter?.ToString(), out var expected) ? isZero == expected : isZero;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }
}
