using System;
using System.Globalization;
using Xamarin.Forms;

namespace MIDALIA.Forms.Converters
{
    /// <summary>
    /// A column's width: the parameter's width (absolute) when true, 0 when false. The parameter
    /// is a number, or a Binding whose Path names a property of its Source (bindings are not
    /// evaluated in a ConverterParameter, so its value is read here).
    /// </summary>
    public class BooleanToWidthConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is not true)
                return new GridLength(0);

            var width = parameter is Binding binding ? binding.Source?.GetType().GetProperty(binding.Path)?.GetValue(binding.Source) : parameter;
            return new GridLength(System.Convert.ToDouble(width ?? 0, CultureInfo.InvariantCulture));
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }
}
