/*
 * Centres a picture above a translated 22-point label, both fixed at construction. Nothing is
 * bindable, so the text stays in the language in effect when the view was created.
 */
using MIDALIA.Forms.Classes;
using Xamarin.Forms;

namespace MIDALIA.Forms.Controls
{
    /// <summary>
    /// The empty-list notice: the "nothing here" picture with its text, centred.
    /// </summary>
    public class EmptyView : StackLayout
    {
        public EmptyView()
        {
            HorizontalOptions = LayoutOptions.Center;
            VerticalOptions = LayoutOptions.Center;
            // IsOpaque lets the renderer skip blending the picture with what lies behind it.
            Children.Add(new Image { Source = "nolcn.png", IsOpaque = true, HorizontalOptions = LayoutOptions.Center });
            Children.Add(new Label
            {
                Text = "EMPTY_SCREEN_TEXT".Translate(),
                FontSize = 22,
                FontFamily = ResourceHelper.GetValueFromResources<string>("RobotoLight"),
                HorizontalOptions = LayoutOptions.Center
            });
        }
    }
}
