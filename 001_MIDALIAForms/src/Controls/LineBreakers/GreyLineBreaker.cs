/*
 * Draws a thin grey separator line as a gray-filled BoxView.
 */
using Xamarin.Forms;

namespace MIDALIA.Forms.Controls.LineBreakers
{
    public class GreyLineBreaker : BoxView
    {
        public GreyLineBreaker()
        {
            BackgroundColor = Color.Gray;
            // A request only; the parent layout decides the final height.
            HeightRequest = 0.2;
        }
    }
}
