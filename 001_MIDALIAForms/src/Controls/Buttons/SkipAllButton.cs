/*
 * A transparent glyph button whose IsEnabled mirrors the bindable IsAvailable, which starts true.
 */
using MIDALIA.Forms.Classes;
using Xamarin.Forms;

namespace MIDALIA.Forms.Controls.Buttons
{
    /// <summary>
    /// Skips all the listed tasks at once; it is greyed and does nothing while not IsAvailable.
    /// </summary>
    public class SkipAllButton : Button
    {
        /// <summary>
        /// The callback runs only on changes, so the default true leaves the button's own enabled
        /// state alone; once IsAvailable is bound to false, taps stop raising it.
        /// </summary>
        public static readonly BindableProperty IsAvailableProperty = BindableProperty.Create(nameof(IsAvailable), typeof(bool), typeof(SkipAllButton), true,
            propertyChanged: (bindable, oldValue, newValue) => ((SkipAllButton)bindable).IsEnabled = (bool)newValue);

        public SkipAllButton()
        {
            Text = "\uE01F";
            FontFamily = ResourceHelper.GetValueFromResources<string>("MaterialFontFamily");
            FontSize = 32;
            Padding = 0;
            TextColor = ResourceHelper.GetValueFromResources<Color>("DarkerGreyColor");
            BackgroundColor = Color.Transparent;
        }

        public bool IsAvailable
        {
            get => (bool)GetValue(IsAvailableProperty);
            set => SetValue(IsAvailableProperty, value);
        }
    }
}
