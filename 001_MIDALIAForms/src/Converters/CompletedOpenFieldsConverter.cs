using System;
using System.Globalization;
using Xamarin.Forms;

namespace MIDALIA.Forms.Converters
{
    /// <summary>
    /// The header size of a completed checklist's list: the height of its open-fields list.
    /// </summary>
    public class CompletedOpenFieldsConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => System.Convert.ToDouble(value ?? 0, CultureInfo.InvariantCulture);

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }
}
