// Stand-in for Syncfusion's SfBadgeView and BadgeSetting (Syncfusion.SfBadgeView.XForms): plain Xamarin.Forms views with only the members this app uses.
using Xamarin.Forms;

namespace Syncfusion.XForms.BadgeView
{
    /// <summary>
    /// Only stored: its BadgeType colours nothing here, unlike Syncfusion.
    /// </summary>
    public enum BadgeType
    {
        Secondary
    }

    public class BadgeSetting : BindableObject
    {
        public static readonly BindableProperty BadgeTypeProperty =
            BindableProperty.Create(nameof(BadgeType), typeof(BadgeType), typeof(BadgeSetting), BadgeType.Secondary);

        public BadgeType BadgeType
        {
            get => (BadgeType)GetValue(BadgeTypeProperty);
            set => SetValue(BadgeTypeProperty, value);
        }
    }

    /// <summary>A small badge that shows BadgeText, such as a count.</summary>
    public class SfBadgeView : ContentView
    {
        public static readonly BindableProperty BadgeTextProperty =
            BindableProperty.Create(nameof(BadgeText), typeof(string), typeof(SfBadgeView), default(string),
                propertyChanged: (b, o, n) => ((SfBadgeView)b).label.Text = (string)n);

        public static readonly BindableProperty BadgeSettingsProperty =
            BindableProperty.Create(nameof(BadgeSettings), typeof(BadgeSetting), typeof(SfBadgeView), default(BadgeSetting));

        readonly Label label;

        public SfBadgeView()
        {
            label = new Label { HorizontalTextAlignment = TextAlignment.Center, VerticalTextAlignment = TextAlignment.Center };
            // Content is the badge label itself, so setting Content replaces it; Syncfusion draws
            // the badge over the Content view.
            Content = label;
        }

        public string BadgeText
        {
            get => (string)GetValue(BadgeTextProperty);
            set => SetValue(BadgeTextProperty, value);
        }

        public BadgeSetting BadgeSettings
        {
            get => (BadgeSetting)GetValue(BadgeSettingsProperty);
            set => SetValue(BadgeSettingsProperty, value);
        }
    }
}
