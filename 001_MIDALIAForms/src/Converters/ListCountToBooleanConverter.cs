/*
 * Tells whether a bound list has any item; converting back throws NotSupportedException.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using Xamarin.Forms;

namespace MIDALIA.Forms.Converters
{
    /// <summary>
    /// True when the list has at least one item.
    /// </summary>
    public class ListCountToBooleanConverter : IValueConverter
    {
        /// <summary>
        /// Any stops at the first item; null or a value that isn't enumerable gives false, and a
        /// non-empty string counts as a list.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => value is IEnumerable items && items.Cast<object>().Any();

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }
}
