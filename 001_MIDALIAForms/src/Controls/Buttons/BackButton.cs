using MIDALIA.Core.Classes;
using MIDALIA.Forms.Classes;
using Xamarin.Forms;

namespace MIDALIA.Forms.Controls.Buttons
{
    /// <summary>
    /// The back arrow of the page headers. It runs its Command; with none it goes back a page.
    /// </summary>
    public class BackButton : Button
    {
        public BackButton()
        {
            Text = "\uE5CB";
            FontFamily = ResourceHelper.GetValueFromResources<string>("MaterialFontFamily");
            FontSize = 42;
            Padding = 0;
            TextColor = ResourceHelper.GetValueFromResources<Color>("DarkGreyColor");
            BackgroundColor = Color.Transparent;
            // The arrow points left, so right-to-left layouts turn it to point right.
            if (Settings.IsRightToLeftLanguage)
                Rotation = 180;
            Clicked += async (sender, e) =>
            {
                if (Command == null)
                    await Navigation.PopAsync();
            };
        }
    }
}
