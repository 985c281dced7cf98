/*
 * Gives the English display name of a recurrence type for a label; converting back is not
 * supported.
 */
using System;
using System.Globalization;
using MIDALIA.Api.Models.Enumerations;
using Xamarin.Forms;

namespace MIDALIA.Forms.Converters
{
    /// <summary>
    /// The name of how a task recurs.
    /// </summary>
    public class ShiftTypeNameConverter : IValueConverter
    {
        /// <summary>
        /// Each listed enum value has a fixed name; any other value, null included, gives an empty
        /// text rather than an error.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => value switch
        {
            RecurrencyTypeEnum.NoRecurrency => "Once",
            RecurrencyTypeEnum.Week => "Weekly",
            RecurrencyTypeEnum.Month => "Monthly",
            RecurrencyTypeEnum.Shifts => "Per shift",
            _ => string.Empty
        };

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }
}
