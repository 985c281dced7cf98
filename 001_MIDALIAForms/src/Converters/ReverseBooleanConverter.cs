/*
 * Negates a boolean in both binding directions, so a two-way binding writes back the inverse of
 * what it shows.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace MIDALIA.Forms.Converters
{
    public class ReverseBooleanConverter : IValueConverter
    {
        /// <summary>
        /// Null or any value that isn't a boolean counts as false and converts to true.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => !(value is bool b && b);

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => !(value is bool b && b);
    }
}
