using System;
using System.Globalization;
using MIDALIA.Api.Models.Enumerations;
using Xamarin.Forms;

namespace MIDALIA.Forms.Converters
{
    /// <summary>
    /// True when tasks are scored with a number, so the score button shows.
    /// </summary>
    public class ScoreTypeVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => value is ScoreTypeEnum.Score;

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }
}
