using System;
using System.Globalization;
using Xamarin.Forms;

namespace MIDALIA.Core.Converter
{
    /// <summary>
    /// A count as a star width, so columns share a bar by their counts.
    /// </summary>
    public class IntToGridProportionConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
            new GridLength(value is int count ? count : 0, GridUnitType.Star);

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }
}
