// Stand-in for Syncfusion's SfTextInputLayout (Syncfusion.Core.XForms): a plain Xamarin.Forms view with only the members this app uses.
using Xamarin.Forms;

namespace Syncfusion.XForms.TextInputLayout
{
    public enum ContainerType
    {
        Filled,
        Outlined,
        None
    }

    [ContentProperty("InputView")]
    public class SfTextInputLayout : ContentView
    {
        public static readonly BindableProperty InputViewProperty =
            BindableProperty.Create(nameof(InputView), typeof(View), typeof(SfTextInputLayout), default(View),
                propertyChanged: OnInputViewChanged);

        public static readonly BindableProperty HintProperty =
            BindableProperty.Create(nameof(Hint), typeof(string), typeof(SfTextInputLayout), default(string),
                propertyChanged: (b, o, n) => ((SfTextInputLayout)b).UpdateHint());

        public static readonly BindableProperty HasErrorProperty =
            BindableProperty.Create(nameof(HasError), typeof(bool), typeof(SfTextInputLayout), false,
                propertyChanged: (b, o, n) => ((SfTextInputLayout)b).errorLabel.IsVisible = (bool)n);

        public static readonly BindableProperty ErrorTextProperty =
            BindableProperty.Create(nameof(ErrorText), typeof(string), typeof(SfTextInputLayout), default(string),
                propertyChanged: (b, o, n) => ((SfTextInputLayout)b).errorLabel.Text = (string)n);

        public static readonly BindableProperty HelperTextProperty =
            BindableProperty.Create(nameof(HelperText), typeof(string), typeof(SfTextInputLayout), default(string));

        public static readonly BindableProperty InputViewPaddingProperty =
            BindableProperty.Create(nameof(InputViewPadding), typeof(Thickness), typeof(SfTextInputLayout), default(Thickness),
                propertyChanged: (b, o, n) => ((SfTextInputLayout)b).UpdateInputMargin());

        public static readonly BindableProperty ContainerTypeProperty =
            BindableProperty.Create(nameof(ContainerType), typeof(ContainerType), typeof(SfTextInputLayout), ContainerType.Filled);

        public static readonly BindableProperty ContainerBackgroundColorProperty =
            BindableProperty.Create(nameof(ContainerBackgroundColor), typeof(Color), typeof(SfTextInputLayout), Color.Default);

        public static readonly BindableProperty FocusedColorProperty =
            BindableProperty.Create(nameof(FocusedColor), typeof(Color), typeof(SfTextInputLayout), Color.Default);

        public static readonly BindableProperty UnfocusedColorProperty =
            BindableProperty.Create(nameof(UnfocusedColor), typeof(Color), typeof(SfTextInputLayout), Color.Default);

        public static readonly BindableProperty ShowHintProperty =
            BindableProperty.Create(nameof(ShowHint), typeof(bool), typeof(SfTextInputLayout), true,
                propertyChanged: (b, o, n) => ((SfTextInputLayout)b).UpdateHint());

        public static readonly BindableProperty ShowHelperTextProperty =
            BindableProperty.Create(nameof(ShowHelperText), typeof(bool), typeof(SfTextInputLayout), false);

        public static readonly BindableProperty TrailingViewProperty =
            BindableProperty.Create(nameof(TrailingView), typeof(View), typeof(SfTextInputLayout), default(View));

        public static readonly BindableProperty ErrorColorProperty =
            BindableProperty.Create(nameof(ErrorColor), typeof(Color), typeof(SfTextInputLayout), Color.Default,
                propertyChanged: (b, o, n) => ((SfTextInputLayout)b).errorLabel.TextColor = (Color)n);

        public static readonly BindableProperty OutlineCornerRadiusProperty =
            BindableProperty.Create(nameof(OutlineCornerRadius), typeof(double), typeof(SfTextInputLayout), 0.0);

        public static readonly BindableProperty UnfocusedStrokeWidthProperty =
            BindableProperty.Create(nameof(UnfocusedStrokeWidth), typeof(double), typeof(SfTextInputLayout), 0.0);

        readonly StackLayout stack;
        readonly Label hintLabel;
        readonly Label errorLabel;

        public SfTextInputLayout()
        {
            hintLabel = new Label { IsVisible = false };
            errorLabel = new Label { IsVisible = false };
            stack = new StackLayout { Spacing = 0 };
            stack.Children.Add(hintLabel);
            stack.Children.Add(errorLabel);
            Content = stack;
        }

        public View InputView
        {
            get => (View)GetValue(InputViewProperty);
            set => SetValue(InputViewProperty, value);
        }

        public string Hint
        {
            get => (string)GetValue(HintProperty);
            set => SetValue(HintProperty, value);
        }

        public bool HasError
        {
            get => (bool)GetValue(HasErrorProperty);
            set => SetValue(HasErrorProperty, value);
        }

        public string ErrorText
        {
            get => (string)GetValue(ErrorTextProperty);
            set => SetValue(ErrorTextProperty, value);
        }

        public string HelperText
        {
            get => (string)GetValue(HelperTextProperty);
            set => SetValue(HelperTextProperty, value);
        }

        public Thickness InputViewPadding
        {
            get => (Thickness)GetValue(InputViewPaddingProperty);
            set => SetValue(InputViewPaddingProperty, value);
        }

        public ContainerType ContainerType
        {
            get => (ContainerType)GetValue(ContainerTypeProperty);
            set => SetValue(ContainerTypeProperty, value);
        }

        public Color ContainerBackgroundColor
        {
            get => (Color)GetValue(ContainerBackgroundColorProperty);
            set => SetValue(ContainerBackgroundColorProperty, value);
        }

        public Color FocusedColor
        {
            get => (Color)GetValue(FocusedColorProperty);
            set => SetValue(FocusedColorProperty, value);
        }

        public Color UnfocusedColor
        {
            get => (Color)GetValue(UnfocusedColorProperty);
            set => SetValue(UnfocusedColorProperty, value);
        }

        public bool ShowHint
        {
            get => (bool)GetValue(ShowHintProperty);
            set => SetValue(ShowHintProperty, value);
        }

        public bool ShowHelperText
        {
            get => (bool)GetValue(ShowHelperTextProperty);
            set => SetValue(ShowHelperTextProperty, value);
        }

        public View TrailingView
        {
            get => (View)GetValue(TrailingViewProperty);
            set => SetValue(TrailingViewProperty, value);
        }

        public Color ErrorColor
        {
            get => (Color)GetValue(ErrorColorProperty);
            set => SetValue(ErrorColorProperty, value);
        }

        public double OutlineCornerRadius
        {
            get => (double)GetValue(OutlineCornerRadiusProperty);
            set => SetValue(OutlineCornerRadiusProperty, value);
        }

        public double UnfocusedStrokeWidth
        {
            get => (double)GetValue(UnfocusedStrokeWidthProperty);
            set => SetValue(UnfocusedStrokeWidthProperty, value);
        }

        static void OnInputViewChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var layout = (SfTextInputLayout)bindable;
            if (oldValue is View oldView)
            {
                layout.stack.Children.Remove(oldView);
            }
            if (newValue is View newView)
            {
                if (newView.Parent is Layout<View> parent && parent != layout.stack)
                {
                    parent.Children.Remove(newView);
                }
                layout.stack.Children.Insert(1, newView);
                layout.UpdateInputMargin();
            }
        }

        void UpdateHint()
        {
            hintLabel.Text = Hint;
            hintLabel.IsVisible = ShowHint && !string.IsNullOrEmpty(Hint);
        }

        void UpdateInputMargin()
        {
            if (InputView != null && IsSet(InputViewPaddingProperty))
            {
                InputView.Margin = InputViewPadding;
            }
        }
    }
}
