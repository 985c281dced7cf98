using System;
using System.Globalization;
using Xamarin.Forms;

namespace MIDALIA.Forms.Converters
{
    /// <summary>
    /// A column's width: the parameter as a star size while the column's content is visible, 0 when not.
    /// </summary>
    public class IsVisibleToWidthConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
            value is true ? new GridLength(System.Convert.ToDouble(parameter, CultureInfo.InvariantCulture), GridUnitType.Star) : new GridLength(0);

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }
}
