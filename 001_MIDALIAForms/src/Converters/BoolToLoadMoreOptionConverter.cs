using System;
using System.Globalization;
using Syncfusion.ListView.XForms;
using Xamarin.Forms;

namespace MIDALIA.Forms.Converters
{
    /// <summary>
    /// The list's load-more option: the parameter's option while more items can be loaded, None when not.
    /// </summary>
    public class BoolToLoadMoreOptionConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => value is true ? parameter : LoadMoreOption.None;

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }
}
