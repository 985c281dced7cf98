namespace MIDALIA.Core.Interfaces.Utils
{
    /// <summary>
    /// Measures text as the platform draws it; the platform registers it with the DependencyService.
    /// </summary>
    public interface ITextMeter
    {
        /// <summary>
        /// The width and height of the text in one line; a null font name is the default font.
        /// </summary>
        (double, double) MeasureTextSize(string text, double fontSize, string fontName);
    }
}
