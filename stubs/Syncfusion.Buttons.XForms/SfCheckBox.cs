// Stand-in for Syncfusion's SfCheckBox (Syncfusion.Buttons.XForms): a plain Xamarin.Forms view with only the members this app uses.
using Xamarin.Forms;

namespace Syncfusion.XForms.Buttons
{
    public class SfCheckBox : ContentView
    {
        public static readonly BindableProperty IsCheckedProperty =
            BindableProperty.Create(nameof(IsChecked), typeof(bool), typeof(SfCheckBox), false, BindingMode.TwoWay,
                propertyChanged: (b, o, n) => ((SfCheckBox)b).UpdateLabel());

        public static readonly BindableProperty CheckedColorProperty =
            BindableProperty.Create(nameof(CheckedColor), typeof(Color), typeof(SfCheckBox), Color.Default,
                propertyChanged: (b, o, n) => ((SfCheckBox)b).UpdateLabel());

        protected readonly Label Label;

        public SfCheckBox()
        {
            Label = new Label { VerticalTextAlignment = TextAlignment.Center };
            Content = Label;
            var tap = new TapGestureRecognizer();
            tap.Tapped += (s, e) =>
            {
                if (IsEnabled)
                {
                    OnTapped();
                }
            };
            GestureRecognizers.Add(tap);
            UpdateLabel();
        }

        public bool IsChecked
        {
            get => (bool)GetValue(IsCheckedProperty);
            set => SetValue(IsCheckedProperty, value);
        }

        public Color CheckedColor
        {
            get => (Color)GetValue(CheckedColorProperty);
            set => SetValue(CheckedColorProperty, value);
        }

        /// <summary>A tap toggles the box.</summary>
        protected virtual void OnTapped()
        {
            IsChecked = !IsChecked;
        }

        protected virtual void UpdateLabel()
        {
            // The box is a text glyph in the Label, tinted CheckedColor when checked; Syncfusion's
            // SfCheckBox draws the box itself.
            Label.Text = IsChecked ? "☑" : "☐";
            Label.TextColor = IsChecked ? CheckedColor : Color.Default;
        }
    }
}
