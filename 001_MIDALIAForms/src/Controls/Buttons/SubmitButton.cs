/*
 * Stacks a busy indicator and a label in one grid cell over a green rounded button 45 high. Both
 * are bound to the button itself: IsLoading drives the indicator's IsBusy and, reversed, the
 * label's visibility, while ButtonText and TextSize set the label's text and font size.
 */
using MIDALIA.Forms.Classes;
using Syncfusion.SfBusyIndicator.XForms;
using Syncfusion.XForms.Buttons;
using Xamarin.Forms;

namespace MIDALIA.Forms.Controls.Buttons
{
    /// <summary>
    /// A green button whose text gives way to a busy indicator while IsLoading.
    /// </summary>
    public class SubmitButton : SfButton
    {
        public static readonly BindableProperty ButtonTextProperty = BindableProperty.Create(nameof(ButtonText), typeof(string), typeof(SubmitButton));

        public static readonly BindableProperty IsLoadingProperty = BindableProperty.Create(nameof(IsLoading), typeof(bool), typeof(SubmitButton), false);

        /// <summary>
        /// Labels start at 14 unless a size is set.
        /// </summary>
        public static readonly BindableProperty TextSizeProperty = BindableProperty.Create(nameof(TextSize), typeof(double), typeof(SubmitButton), 14d);

        public SubmitButton()
        {
            BackgroundColor = ResourceHelper.GetValueFromResources<Color>("GreenColor");
            CornerRadius = new Thickness(5);
            HeightRequest = 45;

            var indicator = new SfBusyIndicator { AnimationType = AnimationTypes.Gear, TextColor = Color.White };
            // Bound rather than set, so toggling IsLoading later switches the view back and forth.
            indicator.SetBinding(SfBusyIndicator.IsBusyProperty, new Binding(nameof(IsLoading), source: this));
            var label = new Label { TextColor = Color.White, TextTransform = TextTransform.Uppercase, HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Center };
            label.SetBinding(Label.TextProperty, new Binding(nameof(ButtonText), source: this));
            label.SetBinding(Label.FontSizeProperty, new Binding(nameof(TextSize), source: this));
            // ReverseBooleanConverter turns IsLoading into the label's visibility, so text and
            // indicator take turns.
            label.SetBinding(IsVisibleProperty, new Binding(nameof(IsLoading), source: this, converter: new Converters.ReverseBooleanConverter()));
            Content = new Grid { Children = { indicator, label } };
        }

        public string ButtonText
        {
            get => (string)GetValue(ButtonTextProperty);
            set => SetValue(ButtonTextProperty, value);
        }

        public bool IsLoading
        {
            get => (bool)GetValue(IsLoadingProperty);
            set => SetValue(IsLoadingProperty, value);
        }

        /// <summary>
        /// FontSizeConverter lets XAML give a named size such as Medium as well as a number.
        /// </summary>
        [TypeConverter(typeof(FontSizeConverter))]
        public double TextSize
        {
            get => (double)GetValue(TextSizeProperty);
            set => SetValue(TextSizeProperty, value);
        }
    }
}
