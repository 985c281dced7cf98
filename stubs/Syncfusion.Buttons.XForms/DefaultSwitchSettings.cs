// Stand-in for Syncfusion's switch settings (Syncfusion.Buttons.XForms): DefaultSwitchSettings<TState>, OnState and OffState, with only the members this app uses.
using Xamarin.Forms;

namespace Syncfusion.XForms.Buttons
{
    public class OnState
    {
    }

    public class OffState
    {
    }

    /// <summary>The look of an SfSwitch in the state TState; an SfSwitch takes it as SwitchSettings.</summary>
    public class DefaultSwitchSettings<TState> : BindableObject
    {
        public static readonly BindableProperty ThumbImageSourceProperty =
            BindableProperty.Create(nameof(ThumbImageSource), typeof(ImageSource), typeof(DefaultSwitchSettings<TState>), default(ImageSource));

        public static readonly BindableProperty ThumbHeightRequestProperty =
            BindableProperty.Create(nameof(ThumbHeightRequest), typeof(double), typeof(DefaultSwitchSettings<TState>), -1.0);

        public static readonly BindableProperty ThumbWidthRequestProperty =
            BindableProperty.Create(nameof(ThumbWidthRequest), typeof(double), typeof(DefaultSwitchSettings<TState>), -1.0);

        public static readonly BindableProperty TrackWidthRequestProperty =
            BindableProperty.Create(nameof(TrackWidthRequest), typeof(double), typeof(DefaultSwitchSettings<TState>), -1.0);

        public static readonly BindableProperty TrackColorProperty =
            BindableProperty.Create(nameof(TrackColor), typeof(Color), typeof(DefaultSwitchSettings<TState>), Color.Default);

        public ImageSource ThumbImageSource
        {
            get => (ImageSource)GetValue(ThumbImageSourceProperty);
            set => SetValue(ThumbImageSourceProperty, value);
        }

        public double ThumbHeightRequest
        {
            get => (double)GetValue(ThumbHeightRequestProperty);
            set => SetValue(ThumbHeightRequestProperty, value);
        }

        public double ThumbWidthRequest
        {
            get => (double)GetValue(ThumbWidthRequestProperty);
            set => SetValue(ThumbWidthRequestProperty, value);
        }

        public double TrackWidthRequest
        {
            get => (double)GetValue(TrackWidthRequestProperty);
            set => SetValue(TrackWidthRequestProperty, value);
        }

        public Color TrackColor
        {
            get => (Color)GetValue(TrackColorProperty);
            set => SetValue(TrackColorProperty, value);
        }
    }
}
