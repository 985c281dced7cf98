using MIDALIA.Forms.Classes;
using Syncfusion.XForms.Buttons;
using Xamarin.Forms;

namespace MIDALIA.Forms.Controls.Buttons
{
    /// <summary>
    /// The link glyph that opens the task's deep link through its Command.
    /// </summary>
    public class DeepLinkButton : SfButton
    {
        public DeepLinkButton()
        {
            Text = "\uE157";
            FontFamily = ResourceHelper.GetValueFromResources<string>("MaterialFontFamily");
            FontSize = 24;
            TextColor = ResourceHelper.GetValueFromResources<Color>("DarkerGreyColor");
        }
    }
}
