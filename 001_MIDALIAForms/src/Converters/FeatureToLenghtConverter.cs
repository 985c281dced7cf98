using System;
using System.Globalization;
using Xamarin.Forms;

namespace MIDALIA.Forms.Converters
{
    /// <summary>
    /// A row's height for the task's features (properties): the parameter (absolute) when the task
    /// has features, 0 when not.
    /// </summary>
    public class FeatureToLenghtConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
            new GridLength(value is true ? System.Convert.ToDouble(parameter, CultureInfo.InvariantCulture) : 0);

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }
}
