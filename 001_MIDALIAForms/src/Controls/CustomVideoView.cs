using Xamarin.Forms;

namespace MIDALIA.Forms.Controls
{
    /// <summary>
    /// The surface that shows the video the shared player (CrossMediaManager) plays.
    /// </summary>
    public class CustomVideoView : ContentView
    {
        public CustomVideoView()
        {
            BackgroundColor = Color.Black;
        }
    }
}
