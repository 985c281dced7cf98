/*
 * Fetches each value converter by key from the running app's resource dictionary and calls Convert
 * with the invariant culture and the parameters the pages pass. Each test therefore exercises the
 * same instance that the bindings use. Results come back boxed and are compared with Assert.Equal,
 * so their runtime type must match as well as their value; for example, 270.0 would not equal an
 * int 270.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using FormsHost;
using MIDALIA.Api.Models.Enumerations;
using Xamarin.Forms;
using Xunit;

namespace MIDALIA.Tests
{
    /// <summary>
    /// The app's converters, taken from its resources as the pages take them, with the values and
    /// parameters the pages pass.
    /// </summary>
    public class ConverterTests
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so the phone host is started before every
        /// test, since the application resources are read from Application.Current.
        /// </summary>
        public ConverterTests() => Host.Start(TargetIdiom.Phone);

        /// <summary>
        /// The target type is always object and the culture invariant; the cast throws if the key
        /// names a resource that is not an IValueConverter.
        /// </summary>
        private static object Convert(string key, object value, object parameter = null) => Host.Run(() =>
            ((IValueConverter)Application.Current.Resources[key]).Convert(value, typeof(object), parameter, CultureInfo.InvariantCulture));

        [Theory]
        [InlineData("ReverseBooleanConverter")]
        [InlineData("BooleanNotConverter")]
        public void BooleanConvertersInvert(string key)
        {
            Assert.Equal(false, Convert(key, true));
            Assert.Equal(true, Convert(key, false));
        }

        /// <summary>
        /// A "false" parameter in either case inverts the check. Traced: "" is empty, giving true.
        /// "text" is not empty, giving false, inverted to true. null is null, giving true, inverted
        /// to false. 3 is nonzero, giving false, inverted to true.
        /// </summary>
        [Theory]
        [InlineData("StringIsNullOrEmptyConverter", "", null, true)]
        [InlineData("StringIsNullOrEmptyConverter", "text", "False", true)]
        [InlineData("IsNullConverter", null, "false", false)]
        [InlineData("ZeroToBoolConverter", 3, "False", true)]
        public void CheckConvertersAreTrueForTheEmptyValueUnlessTheParameterIsFalse(string key, object value, string parameter, bool expected)
        {
            Assert.Equal(expected, Convert(key, value, parameter));
        }

        [Fact]
        public void ListConvertersCountTheItems()
        {
            Assert.Equal(false, Convert("ListCountToBooleanConverter", new List<string>()));
            Assert.Equal(true, Convert("ListCountToBooleanConverter", new List<string> { "tag" }));
            // Three items at the parameter's 90 per item give 270.0, returned as a double.
            Assert.Equal(270.0, Convert("ItemsToHeightConverter", new[] { 1, 2, 3 }, "90"));
        }

        [Fact]
        public void BarConvertersSplitTheBarByThePercentage()
        {
            Assert.Equal(new GridLength(30, GridUnitType.Star), Convert("PercentToGridLengthConverter", 30.0));
            // With "False" the converter returns the remainder, 100 − 30 = 70, and it accepts an
            // int as well as a double.
            Assert.Equal(new GridLength(70, GridUnitType.Star), Convert("PercentToGridLengthConverter", 30, "False"));

            var item = new { PercentageRelative = 40.0 };
            // The converter accepts an anonymous object with PercentageRelative: "Count" gives its
            // 40 stars and "All" the remaining 60.
            Assert.Equal(new GridLength(40, GridUnitType.Star), Convert("ReportsCountConverter", item, "Count"));
            Assert.Equal(new GridLength(60, GridUnitType.Star), Convert("ReportsCountConverter", item, "All"));
        }

        [Fact]
        public void WidthConvertersGiveTheParameterWidthOnlyWhenShown()
        {
            // Shown gives a star width parsed from the parameter string; hidden gives an absolute
            // 0.
            Assert.Equal(new GridLength(0.098, GridUnitType.Star), Convert("IsVisibleToWidthConverter", true, "0.098"));
            Assert.Equal(new GridLength(0), Convert("IsVisibleToWidthConverter", false, "0.098"));
            // This converter gives an absolute width of 105 rather than a star width.
            Assert.Equal(new GridLength(105), Convert("FeatureToLenghtConverter", true, "105"));
            Assert.Equal(new GridLength(0), Convert("FeatureToLenghtConverter", false, "105"));

            var cell = new { CardPropertyWidth = 250.0 };
            // The parameter is a Binding, and the converter returns the width at its source path,
            // 250, when the value is true.
            var width = new Binding { Source = cell, Path = nameof(cell.CardPropertyWidth) };
            Assert.Equal(new GridLength(250), Convert("BooleanToWidthConverter", true, width));
            Assert.Equal(new GridLength(0), Convert("BooleanToWidthConverter", false, width));
        }

        [Fact]
        public void DateConvertersUseTheParameterFormatOrTheirOwn()
        {
            var date = new DateTime(2024, 3, 5, 14, 7, 0);
            // Without a parameter the converter uses its own day-month-year format with dashes;
            // with one, the parameter is the format string.
            Assert.Equal("05-03-2024", Convert("DateToStringConverter", date));
            Assert.Equal("5 Mar 14:07", Convert("DateToStringConverter", date, "d MMM HH:mm"));
            Assert.Equal(string.Empty, Convert("DateTimeToStringConverter", null));
        }

        [Fact]
        public void NullableIntConverterShowsNoNumberAsEmptyAndReadsItBack()
        {
            var converter = Host.Run(() => (IValueConverter)Application.Current.Resources["NullableIntToStringConverter"]);
            Assert.Equal("12", converter.Convert(12, typeof(string), null, CultureInfo.InvariantCulture));
            Assert.Equal(string.Empty, converter.Convert(null, typeof(string), null, CultureInfo.InvariantCulture));
            // ConvertBack parses "7" to the int 7 and turns an empty string into null, so clearing
            // the field clears the value.
            Assert.Equal(7, converter.ConvertBack("7", typeof(int?), null, CultureInfo.InvariantCulture));
            Assert.Null(converter.ConvertBack("", typeof(int?), null, CultureInfo.InvariantCulture));
        }

        [Fact]
        public void CountsFromAThousandShowInThousands()
        {
            Assert.Equal("999", Convert("AboveThousandsConverter", 999));
            // 999 stays as it is, while 1234 becomes thousands with one decimal place, 1.2k.
            Assert.Equal("1.2k", Convert("AboveThousandsConverter", 1234));
        }

        [Theory]
        [InlineData(TaskStatusEnum.Ok, "GreenColor", 1.0)]
        [InlineData(TaskStatusEnum.Failed, "RedColor", 1.0)]
        [InlineData(TaskStatusEnum.Skipped, "SkippedColor", 1.0)]
        [InlineData(TaskStatusEnum.NotStarted, "DarkGreyColor1", 0.5)]
        public void StatusConvertersGiveTheStatusColourAndOpacity(TaskStatusEnum status, string colorKey, double opacity)
        {
            // The expected colour is taken from the same resource dictionary, so the test follows
            // the theme; only NotStarted is half opaque.
            Assert.Equal(Host.Run(() => Application.Current.Resources[colorKey]), Convert("StatusToColorConverter", status));
            Assert.Equal(opacity, Convert("StatusToOpacityConverter", status));
        }

        [Fact]
        public void ScoreTypeShowsEitherTheThumbsOrTheScore()
        {
            Assert.Equal(true, Convert("ThumbsTypeVisibilityConverter", ScoreTypeEnum.Thumbs));
            Assert.Equal(false, Convert("ScoreTypeVisibilityConverter", ScoreTypeEnum.Thumbs));
            Assert.Equal(false, Convert("ThumbsTypeVisibilityConverter", ScoreTypeEnum.Score));
            Assert.Equal(true, Convert("ScoreTypeVisibilityConverter", ScoreTypeEnum.Score));
        }

        [Fact]
        public void TagColourCodesBecomeColours()
        {
            // "#FF8800" parses to RGB 255, 136, 0, and null gives Color.Default.
            Assert.Equal(Color.FromRgb(255, 136, 0), Convert("StringToColorConverter", "#FF8800"));
            Assert.Equal(Color.Default, Convert("StringToColorConverter", null));
        }

        [Fact]
        public void DecimalPropertiesTakeTwoDecimalPlacesAndIntegersNone()
        {
            Assert.Equal(2, Convert("NumericPropertyValueTypeToDecimalPlacesConveter", PropertyValueTypeEnum.Decimal));
            Assert.Equal(0, Convert("NumericPropertyValueTypeToDecimalPlacesConveter", PropertyValueTypeEnum.Integer));
        }
    }
}
