/*
 * Styles a white button with a three-unit red border, red upper-case text and rounded corners, 45
 * high; its text and command come from whoever uses it.
 */
using MIDALIA.Forms.Classes;
using Xamarin.Forms;

namespace MIDALIA.Forms.Controls.Buttons
{
    /// <summary>
    /// The red outlined button beside a SubmitButton.
    /// </summary>
    public class CancelButton : Button
    {
        public CancelButton()
        {
            var red = ResourceHelper.GetValueFromResources<Color>("RedColor");
            TextColor = red;
            BorderColor = red;
            BorderWidth = 3;
            CornerRadius = 5;
            HeightRequest = 45;
            BackgroundColor = Color.White;
            TextTransform = TextTransform.Uppercase;
        }
    }
}
