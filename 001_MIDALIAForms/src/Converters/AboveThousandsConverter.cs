using System;
using System.Globalization;
using Xamarin.Forms;

namespace MIDALIA.Forms.Converters
{
    /// <summary>
    /// A count as a short text: from a thousand on, in thousands with one decimal ("1.2k").
    /// </summary>
    public class AboveThousandsConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var count = System.Convert.ToDouble(value ?? 0, CultureInfo.InvariantCulture);
            return Math.Abs(count) >= 1000 ? (count / 1000).ToString("0.#", culture) + "k" : count.ToString(culture);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }
}
