using System;
using System.Globalization;
using MIDALIA.Api.Models.Enumerations;
using Xamarin.Forms;

namespace MIDALIA.Forms.Converters
{
    /// <summary>
    /// Full opacity for a status that has a result (done, failed, skipped); half for the rest,
    /// which StatusToColorConverter shows grey.
    /// </summary>
    public class StatusToOpacityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => value switch
        {
            TaskStatusEnum.Ok or TaskStatusEnum.Completed or TaskStatusEnum.NotOk or TaskStatusEnum.Failed or TaskStatusEnum.Skipped => 1.0,
            _ => 0.5
        };

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }
}
