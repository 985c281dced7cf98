// Stand-in for the platform's text measuring: a line of text as wide and high as the host's
// platform services measure a label.
using MIDALIA.Core.Interfaces.Utils;

namespace FormsHost
{
    public class TextMeter : ITextMeter
    {
        public (double, double) MeasureTextSize(string text, double fontSize, string fontName) => ((text ?? "").Length * fontSize * 0.6, fontSize * 1.4);
    }
}
