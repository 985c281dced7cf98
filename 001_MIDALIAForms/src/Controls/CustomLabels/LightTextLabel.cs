/*
 * A Label whose only change from the default is the font family stored in resources under
 * "RobotoLight".
 */
using MIDALIA.Forms.Classes;
using Xamarin.Forms;

namespace MIDALIA.Forms.Controls.CustomLabels
{
    public class LightTextLabel
        : Label
    {
        public LightTextLabel()
        {
            FontFamily = ResourceHelper.GetValueFromResources<string>("RobotoLight");
        }
    }
}
