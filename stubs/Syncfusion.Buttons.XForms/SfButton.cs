// Stand-in for Syncfusion's SfButton (Syncfusion.Buttons.XForms): a plain Xamarin.Forms view with only the members this app uses.
using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace Syncfusion.XForms.Buttons
{
    public enum Alignment
    {
        Start,
        Top,
        End,
        Bottom
    }

    [ContentProperty("Content")]
    public class SfButton : ContentView
    {
        public static readonly BindableProperty TextProperty =
            BindableProperty.Create(nameof(Text), typeof(string), typeof(SfButton), default(string),
                propertyChanged: (b, o, n) => ((SfButton)b).label.Text = (string)n);

        public static readonly BindableProperty TextColorProperty =
            BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(SfButton), Color.Default,
                propertyChanged: (b, o, n) => ((SfButton)b).label.TextColor = (Color)n);

        public static readonly BindableProperty FontFamilyProperty =
            BindableProperty.Create(nameof(FontFamily), typeof(string), typeof(SfButton), default(string),
                propertyChanged: (b, o, n) => ((SfButton)b).label.FontFamily = (string)n);

        public static readonly BindableProperty FontSizeProperty =
            BindableProperty.Create(nameof(FontSize), typeof(double), typeof(SfButton), -1.0,
                propertyChanged: (b, o, n) => ((SfButton)b).UpdateFontSize());

        public static readonly BindableProperty CommandProperty =
            BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(SfButton), default(ICommand),
                propertyChanged: OnCommandChanged);

        public static readonly BindableProperty CommandParameterProperty =
            BindableProperty.Create(nameof(CommandParameter), typeof(object), typeof(SfButton), default(object),
                propertyChanged: (b, o, n) => ((SfButton)b).UpdateCanExecute());

        /// <summary>
        /// CornerRadius, BorderColor and BorderWidth are only stored here, and nothing draws them;
        /// Syncfusion's SfButton draws its rounded border from these values.
        /// </summary>
        public static readonly BindableProperty CornerRadiusProperty =
            BindableProperty.Create(nameof(CornerRadius), typeof(Thickness), typeof(SfButton), default(Thickness));

        public static readonly BindableProperty BorderColorProperty =
            BindableProperty.Create(nameof(BorderColor), typeof(Color), typeof(SfButton), Color.Default);

        public static readonly BindableProperty BorderWidthProperty =
            BindableProperty.Create(nameof(BorderWidth), typeof(double), typeof(SfButton), 0.0);

        public static readonly BindableProperty HorizontalTextAlignmentProperty =
            BindableProperty.Create(nameof(HorizontalTextAlignment), typeof(TextAlignment), typeof(SfButton), TextAlignment.Center,
                propertyChanged: (b, o, n) => ((SfButton)b).label.HorizontalTextAlignment = (TextAlignment)n);

        public static readonly BindableProperty VerticalTextAlignmentProperty =
            BindableProperty.Create(nameof(VerticalTextAlignment), typeof(TextAlignment), typeof(SfButton), TextAlignment.Center,
                propertyChanged: (b, o, n) => ((SfButton)b).label.VerticalTextAlignment = (TextAlignment)n);

        /// <summary>
        /// A tap never changes IsChecked here; Syncfusion's SfButton toggles it on a tap when
        /// IsCheckable is set.
        /// </summary>
        public static readonly BindableProperty IsCheckedProperty =
            BindableProperty.Create(nameof(IsChecked), typeof(bool), typeof(SfButton), false);

        /// <summary>
        /// With no image source, this button shows no icon, so ShowIcon, ImageWidth and
        /// ImageAlignment are only stored; Syncfusion's SfButton shows its ImageSource when
        /// ShowIcon is true, sized by ImageWidth and placed by ImageAlignment.
        /// </summary>
        public static readonly BindableProperty ShowIconProperty =
            BindableProperty.Create(nameof(ShowIcon), typeof(bool), typeof(SfButton), false);

        public static readonly BindableProperty ImageWidthProperty =
            BindableProperty.Create(nameof(ImageWidth), typeof(double), typeof(SfButton), 0.0);

        public static readonly BindableProperty ImageAlignmentProperty =
            BindableProperty.Create(nameof(ImageAlignment), typeof(Alignment), typeof(SfButton), Alignment.Start);

        readonly Label label;

        public SfButton()
        {
            label = new Label
            {
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center
            };
            Content = label;
            var tap = new TapGestureRecognizer();
            tap.Tapped += (s, e) => SendClicked();
            GestureRecognizers.Add(tap);
        }

        public event EventHandler Clicked;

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

        public ICommand Command
        {
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        public object CommandParameter
        {
            get => GetValue(CommandParameterProperty);
            set => SetValue(CommandParameterProperty, value);
        }

        public Thickness CornerRadius
        {
            get => (Thickness)GetValue(CornerRadiusProperty);
            set => SetValue(CornerRadiusProperty, value);
        }

        public Color BorderColor
        {
            get => (Color)GetValue(BorderColorProperty);
            set => SetValue(BorderColorProperty, value);
        }

        public double BorderWidth
        {
            get => (double)GetValue(BorderWidthProperty);
            set => SetValue(BorderWidthProperty, value);
        }

        public TextAlignment HorizontalTextAlignment
        {
            get => (TextAlignment)GetValue(HorizontalTextAlignmentProperty);
            set => SetValue(HorizontalTextAlignmentProperty, value);
        }

        public TextAlignment VerticalTextAlignment
        {
            get => (TextAlignment)GetValue(VerticalTextAlignmentProperty);
            set => SetValue(VerticalTextAlignmentProperty, value);
        }

        public bool IsChecked
        {
            get => (bool)GetValue(IsCheckedProperty);
            set => SetValue(IsCheckedProperty, value);
        }

        public bool ShowIcon
        {
            get => (bool)GetValue(ShowIconProperty);
            set => SetValue(ShowIconProperty, value);
        }

        public double ImageWidth
        {
            get => (double)GetValue(ImageWidthProperty);
            set => SetValue(ImageWidthProperty, value);
        }

        public Alignment ImageAlignment
        {
            get => (Alignment)GetValue(ImageAlignmentProperty);
            set => SetValue(ImageAlignmentProperty, value);
        }

        public void SendClicked()
        {
            if (!IsEnabled)
            {
                return;
            }
            Clicked?.Invoke(this, EventArgs.Empty);
            var command = Command;
            if (command != null && command.CanExecute(CommandParameter))
            {
                command.Execute(CommandParameter);
            }
        }

        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            if (propertyName == ContentProperty.PropertyName && Content == null)
            {
                Content = label;
            }
        }

        static void OnCommandChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var button = (SfButton)bindable;
            if (oldValue is ICommand oldCommand)
            {
                oldCommand.CanExecuteChanged -= button.OnCanExecuteChanged;
            }
            if (newValue is ICommand newCommand)
            {
                newCommand.CanExecuteChanged += button.OnCanExecuteChanged;
                button.UpdateCanExecute();
            }
            else if (oldValue != null)
            {
                button.IsEnabled = true;
            }
        }

        void OnCanExecuteChanged(object sender, EventArgs e)
        {
            UpdateCanExecute();
        }

        void UpdateCanExecute()
        {
            if (Command != null)
            {
                IsEnabled = Command.CanExecute(CommandParameter);
            }
        }

        void UpdateFontSize()
        {
            if (FontSize > 0)
            {
                label.FontSize = FontSize;
            }
            else
            {
                label.ClearValue(Label.FontSizeProperty);
            }
        }
    }
}
