/*
 * Shows one tappable green or grey bar holding a label. UpdateLook recomputes its text and colour
 * whenever TasksDone, IsSignatureRequired, CompleteText or SignText changes, while font size and
 * text alignment are bound straight to the label. A tap runs SignCommand with a null parameter
 * only when TasksDone is true and the command can execute. For example, with IsSignatureRequired
 * true and TasksDone null, the bar reads SignText, is grey and ignores taps.
 */
using System.Windows.Input;
using MIDALIA.Forms.Classes;
using Xamarin.Forms;

namespace MIDALIA.Forms.Controls.ViewCells
{
    /// <summary>
    /// The button under a checklist or audit: reads SignText when a signature is required, else
    /// CompleteText; it is green and runs SignCommand once TasksDone, grey and inactive before.
    /// </summary>
    public class SignButtonTemplate : ContentView
    {
        /// <summary>
        /// Nullable, and only true counts as done: null and false both give the grey look and block
        /// the tap.
        /// </summary>
        public static readonly BindableProperty TasksDoneProperty = BindableProperty.Create(nameof(TasksDone), typeof(bool?), typeof(SignButtonTemplate),
            propertyChanged: OnLookChanged);

        public static readonly BindableProperty SignCommandProperty = BindableProperty.Create(nameof(SignCommand), typeof(ICommand), typeof(SignButtonTemplate));

        public static readonly BindableProperty IsSignatureRequiredProperty = BindableProperty.Create(nameof(IsSignatureRequired), typeof(bool), typeof(SignButtonTemplate), false,
            propertyChanged: OnLookChanged);

        public static readonly BindableProperty TextHorizontalOptionProperty = BindableProperty.Create(nameof(TextHorizontalOption), typeof(LayoutOptions), typeof(SignButtonTemplate), LayoutOptions.Center);

        public static readonly BindableProperty FontSizeProperty = BindableProperty.Create(nameof(FontSize), typeof(double), typeof(SignButtonTemplate), 20d);

        /// <summary>
        /// The default text comes from Translate on this key, created per instance when first read.
        /// </summary>
        public static readonly BindableProperty CompleteTextProperty = BindableProperty.Create(nameof(CompleteText), typeof(string), typeof(SignButtonTemplate),
            defaultValueCreator: b => "COMPLETE_AUDIT_BUTTON_TEXT".Translate(), propertyChanged: OnLookChanged);

        public static readonly BindableProperty SignTextProperty = BindableProperty.Create(nameof(SignText), typeof(string), typeof(SignButtonTemplate),
            defaultValueCreator: b => "AUDIT_TASKS_SIGN_TEXT".Translate(), propertyChanged: OnLookChanged);

        /// <summary>
        /// Created as field initializers, so label and button exist before any property change can
        /// reach UpdateLook.
        /// </summary>
        private readonly Label label = new Label { TextColor = Color.White, VerticalOptions = LayoutOptions.Center, Margin = new Thickness(20, 0) };

        private readonly Grid button = new Grid { Margin = 20, MinimumHeightRequest = 60 };

        public SignButtonTemplate()
        {
            label.SetBinding(HorizontalOptionsProperty, new Binding(nameof(TextHorizontalOption), source: this));
            label.SetBinding(Label.FontSizeProperty, new Binding(nameof(FontSize), source: this));
            button.Children.Add(label);
            var tap = new TapGestureRecognizer();
            tap.Tapped += (s, e) =>
            {
                // TasksDone is checked again here because the grey look alone does not stop the
                // tap; a null SignCommand does nothing.
                if (TasksDone == true && SignCommand?.CanExecute(null) == true)
                {
                    SignCommand.Execute(null);
                }
            };
            button.GestureRecognizers.Add(tap);
            Content = button;
            // Sets the first text and colour from the defaults, since propertyChanged is not
            // raised for default values and no property has changed yet.
            UpdateLook();
        }

        public bool? TasksDone
        {
            get => (bool?)GetValue(TasksDoneProperty);
            set => SetValue(TasksDoneProperty, value);
        }

        public ICommand SignCommand
        {
            get => (ICommand)GetValue(SignCommandProperty);
            set => SetValue(SignCommandProperty, value);
        }

        public bool IsSignatureRequired
        {
            get => (bool)GetValue(IsSignatureRequiredProperty);
            set => SetValue(IsSignatureRequiredProperty, value);
        }

        public LayoutOptions TextHorizontalOption
        {
            get => (LayoutOptions)GetValue(TextHorizontalOptionProperty);
            set => SetValue(TextHorizontalOptionProperty, value);
        }

        public double FontSize
        {
            get => (double)GetValue(FontSizeProperty);
            set => SetValue(FontSizeProperty, value);
        }

        public string CompleteText
        {
            get => (string)GetValue(CompleteTextProperty);
            set => SetValue(CompleteTextProperty, value);
        }

        public string SignText
        {
            get => (string)GetValue(SignTextProperty);
            set => SetValue(SignTextProperty, value);
        }

        /// <summary>
        /// Shared propertyChanged callback for the four look-affecting properties; it ignores the
        /// values passed and recomputes everything from the current properties.
        /// </summary>
        private static void OnLookChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ((SignButtonTemplate)bindable).UpdateLook();
        }

        private void UpdateLook()
        {
            label.Text = IsSignatureRequired ? SignText : CompleteText;
            // The colours are looked up in the GreenColor and GreyColor resources on each update.
            button.BackgroundColor = ResourceHelper.GetValueFromResources<Color>(TasksDone == true ? "GreenColor" : "GreyColor");
        }
    }
}
