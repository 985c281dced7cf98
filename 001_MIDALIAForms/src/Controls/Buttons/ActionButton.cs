/*
 * Overlays two labels in one grid cell: the centred glyph and a small badge pinned to the top end
 * corner. Both follow the button through bindings sourced on it, the glyph's colour to BorderColor
 * and the badge's text and visibility to ActionBubbleCount.
 */
using MIDALIA.Forms.Classes;
using Syncfusion.XForms.Buttons;
using Xamarin.Forms;

namespace MIDALIA.Forms.Controls.Buttons
{
    /// <summary>
    /// Opens the task's actions: a glyph in the border colour, with a red badge counting the
    /// actions while there are any.
    /// </summary>
    public class ActionButton : SfButton
    {
        public static readonly BindableProperty ActionBubbleCountProperty = BindableProperty.Create(nameof(ActionBubbleCount), typeof(int), typeof(ActionButton), 0);

        public ActionButton()
        {
            var glyph = new Label
            {
                Text = "\uE869",
                FontFamily = ResourceHelper.GetValueFromResources<string>("MaterialFontFamily"),
                FontSize = 24,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            // Setting BorderColor also recolours the glyph, so the two never differ.
            glyph.SetBinding(Label.TextColorProperty, new Binding(nameof(BorderColor), source: this));

            var badge = new Label
            {
                FontSize = 10,
                TextColor = Color.White,
                BackgroundColor = ResourceHelper.GetValueFromResources<Color>("RedColor"),
                Padding = new Thickness(4, 0),
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Start
            };
            badge.SetBinding(Label.TextProperty, new Binding(nameof(ActionBubbleCount), source: this));
            // Visibility comes from ZeroToBoolConverter with parameter "False" applied to the
            // count, so the badge is shown or hidden again each time the count changes.
            badge.SetBinding(IsVisibleProperty, new Binding(nameof(ActionBubbleCount), source: this, converter: new Converters.ZeroToBoolConverter(), converterParameter: "False"));

            // Later children draw on top, so the badge covers the glyph where they overlap.
            Content = new Grid { Children = { glyph, badge } };
        }

        public int ActionBubbleCount
        {
            get => (int)GetValue(ActionBubbleCountProperty);
            set => SetValue(ActionBubbleCountProperty, value);
        }
    }
}
