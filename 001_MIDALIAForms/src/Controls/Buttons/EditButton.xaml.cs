/*
 * A Syncfusion button that exposes a bindable overlay color; whenever that color changes, the
 * change callback applies a translucent version of it to the inner button element defined in the
 * XAML.
 */
using Syncfusion.XForms.Buttons;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MIDALIA.Forms.Controls.Buttons
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EditButton : SfButton
    {
        public static readonly BindableProperty OverlayColorProperty = BindableProperty.Create(
            nameof(OverlayColor), 
            typeof(Color), 
            typeof(EditButton),
            defaultValue: Color.Gray,
            propertyChanged: OnOverlayColorPropertyChanged,
            defaultBindingMode: BindingMode.OneWay);

        public Color OverlayColor
        {
            get => (Color)GetValue(OverlayColorProperty);
            set
            {
                SetValue(OverlayColorProperty, value);
                OnPropertyChanged(nameof(OverlayColor));
            }
        }

        public EditButton()
        {
            // Creates the XAML-defined children, including the button element that the overlay
            // color callback writes to.
            InitializeComponent();
        }

        private static void OnOverlayColorPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var thisButton = bindable as EditButton;
            var newColor = thisButton.OverlayColor;
            // Keeps the red, green and blue channels but forces alpha to 0.4, so opaque red
            // becomes red at 40% opacity.
            var customColor = new Color(newColor.R, newColor.G, newColor.B, .4);
            thisButton.button.BackgroundColor = customColor;
        }
    }
}
