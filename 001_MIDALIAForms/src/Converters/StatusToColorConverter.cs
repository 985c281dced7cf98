using System;
using System.Globalization;
using MIDALIA.Api.Models.Enumerations;
using Xamarin.Forms;

namespace MIDALIA.Forms.Converters
{
    /// <summary>
    /// The app colour of a task status: green for done, red for failed, the skipped colour for
    /// skipped, grey for the rest.
    /// </summary>
    public class StatusToColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => Application.Current.Resources[value switch
        {
            TaskStatusEnum.Ok or TaskStatusEnum.Completed => "GreenColor",
            TaskStatusEnum.NotOk or TaskStatusEnum.Failed => "RedColor",
            TaskStatusEnum.Skipped => "SkippedColor",
            _ => "DarkGreyColor1"
        }];

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }
}
