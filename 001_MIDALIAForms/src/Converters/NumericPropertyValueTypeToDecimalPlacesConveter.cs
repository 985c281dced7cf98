using System;
using System.Globalization;
using MIDALIA.Api.Models.Enumerations;
using Xamarin.Forms;

namespace MIDALIA.Forms.Converters
{
    /// <summary>
    /// The decimal places a numeric property's entry allows: 2 for a decimal, none for an integer.
    /// </summary>
    public class NumericPropertyValueTypeToDecimalPlacesConveter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => value is PropertyValueTypeEnum.Decimal ? 2 : 0;

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }
}
