/*
 * A Label preset to 32-point text in a font and colour taken from resources, centred vertically
 * and pushed to the far end.
 */
using MIDALIA.Forms.Classes;
using Xamarin.Forms;

namespace MIDALIA.Forms.Controls.CustomLabels
{
    public class IconButton : Label
    {
        public IconButton()
        {
            FontSize = 32;
            TextColor = ResourceHelper.GetValueFromResources<Color>("DarkerGreyColor");
            FontFamily = ResourceHelper.GetValueFromResources<string>("MaterialFontFamily");
            VerticalOptions = LayoutOptions.CenterAndExpand;
            // The AndExpand options let it take up spare space in a StackLayout.
            HorizontalOptions = LayoutOptions.EndAndExpand;
        }
    }
}
