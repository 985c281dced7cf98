using System;
using System.Globalization;
using Xamarin.Forms;

namespace MIDALIA.Forms.Converters
{
    /// <summary>
    /// A date as text, in the format given as parameter or else the converter's own; no date gives an empty text.
    /// </summary>
    public class DateToStringConverter : IValueConverter
    {
        protected virtual string Format => "dd-MM-yyyy";

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
            value is DateTime date ? date.ToString(parameter as string ?? Format, culture) : string.Empty;

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }
}
