/*
 * Styles a transparent, vertically centred button with green text in the RobotoLight resource font
 * at the platform's medium button size; CompletedButton reuses it unchanged.
 */
using MIDALIA.Forms.Classes;
using Xamarin.Forms;

namespace MIDALIA.Forms.Controls.Buttons
{
    /// <summary>
    /// A green text button in a page header.
    /// </summary>
    public class NavigationBarButton : Button
    {
        public NavigationBarButton()
        {
            TextColor = ResourceHelper.GetValueFromResources<Color>("GreenColor");
            FontFamily = ResourceHelper.GetValueFromResources<string>("RobotoLight");
            FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Button));
            BackgroundColor = Color.Transparent;
            VerticalOptions = LayoutOptions.Center;
        }
    }
}
