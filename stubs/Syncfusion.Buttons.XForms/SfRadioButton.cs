// Stand-in for Syncfusion's SfRadioButton and SfRadioGroup (Syncfusion.Buttons.XForms): plain Xamarin.Forms views with only the members this app uses.
using System.Linq;
using Xamarin.Forms;

namespace Syncfusion.XForms.Buttons
{
    public class SfRadioButton : SfCheckBox
    {
        public static readonly BindableProperty TextProperty =
            BindableProperty.Create(nameof(Text), typeof(string), typeof(SfRadioButton), default(string),
                propertyChanged: (b, o, n) => ((SfRadioButton)b).UpdateLabel());

        public static readonly BindableProperty TextColorProperty =
            BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(SfRadioButton), Color.Default,
                propertyChanged: (b, o, n) => ((SfRadioButton)b).UpdateLabel());

        public static readonly BindableProperty FontFamilyProperty =
            BindableProperty.Create(nameof(FontFamily), typeof(string), typeof(SfRadioButton), default(string),
                propertyChanged: (b, o, n) => ((SfRadioButton)b).UpdateLabel());

        public static readonly BindableProperty FontSizeProperty =
            BindableProperty.Create(nameof(FontSize), typeof(double), typeof(SfRadioButton), -1.0,
                propertyChanged: (b, o, n) => ((SfRadioButton)b).UpdateLabel());

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        public Color TextColor
        {
            get => (Color)GetValue(TextColorProperty);
            set => SetValue(TextColorProperty, value);
        }

        public string FontFamily
        {
            get => (string)GetValue(FontFamilyProperty);
            set => SetValue(FontFamilyProperty, value);
        }

        [TypeConverter(typeof(FontSizeConverter))]
        public double FontSize
        {
            get => (double)GetValue(FontSizeProperty);
            set => SetValue(FontSizeProperty, value);
        }

        /// <summary>A tap checks the button; only another button of its group unchecks it.</summary>
        protected override void OnTapped()
        {
            IsChecked = true;
        }

        protected override void UpdateLabel()
        {
            Label.Text = (IsChecked ? "◉ " : "○ ") + Text;
            Label.TextColor = TextColor;
            Label.FontFamily = FontFamily;
            if (FontSize > 0)
            {
                Label.FontSize = FontSize;
            }
        }
    }

    /// <summary>A stack of radio buttons of which at most one is checked.</summary>
    public class SfRadioGroup : StackLayout
    {
        protected override void OnAdded(View view)
        {
            base.OnAdded(view);
            view.PropertyChanged += OnChildPropertyChanged;
        }

        protected override void OnRemoved(View view)
        {
            base.OnRemoved(view);
            view.PropertyChanged -= OnChildPropertyChanged;
        }

        void OnChildPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == SfCheckBox.IsCheckedProperty.PropertyName && sender is SfRadioButton button && button.IsChecked)
            {
                foreach (var other in Children.OfType<SfRadioButton>().Where(b => b != button))
                {
                    other.IsChecked = false;
                }
            }
        }
    }
}
