/*
 * A Label preset for centred headings, with 26-point dark text in the "RobotoLight" resource font.
 */
using MIDALIA.Forms.Classes;
using Xamarin.Forms;

namespace MIDALIA.Forms.Controls.CustomLabels
{
    public class TitleLabel
        : Label
    {
        public TitleLabel()
        {
            VerticalTextAlignment = TextAlignment.Center;
            FontSize = 26;
            HorizontalTextAlignment = TextAlignment.Center;
            // The colour is a fixed hex value, while the font comes from resources.
            TextColor = Color.FromHex("212121");
            FontFamily = ResourceHelper.GetValueFromResources<string>("RobotoLight");
        }
    }
}
