// Stand-in for Syncfusion's SfSegmentedControl and SelectionIndicatorSettings (Syncfusion.Buttons.XForms): plain Xamarin.Forms views with only the members this app uses.
using System.Collections;
using System.Collections.Specialized;
using Xamarin.Forms;

namespace Syncfusion.XForms.Buttons
{
    public enum SegmentDisplayMode
    {
        Text
    }

    public class SelectionIndicatorSettings : BindableObject
    {
        public static readonly BindableProperty ColorProperty =
            BindableProperty.Create(nameof(Color), typeof(Color), typeof(SelectionIndicatorSettings), Color.Default);

        public Color Color
        {
            get => (Color)GetValue(ColorProperty);
            set => SetValue(ColorProperty, value);
        }
    }

    /// <summary>A row of segments, one per item of ItemsSource; a tap on a segment selects it.</summary>
    public class SfSegmentedControl : ContentView
    {
        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(SfSegmentedControl), default(IEnumerable),
                propertyChanged: OnItemsSourceChanged);

        public static readonly BindableProperty SelectedIndexProperty =
            BindableProperty.Create(nameof(SelectedIndex), typeof(int), typeof(SfSegmentedControl), -1, BindingMode.TwoWay,
                propertyChanged: OnAppearanceChanged);

        public static readonly BindableProperty BorderColorProperty =
            BindableProperty.Create(nameof(BorderColor), typeof(Color), typeof(SfSegmentedControl), Color.Default,
                propertyChanged: OnAppearanceChanged);

        public static readonly BindableProperty ColorProperty =
            BindableProperty.Create(nameof(Color), typeof(Color), typeof(SfSegmentedControl), Color.Default,
                propertyChanged: OnAppearanceChanged);

        public static readonly BindableProperty FontColorProperty =
            BindableProperty.Create(nameof(FontColor), typeof(Color), typeof(SfSegmentedControl), Color.Default,
                propertyChanged: OnAppearanceChanged);

        public static readonly BindableProperty SelectionTextColorProperty =
            BindableProperty.Create(nameof(SelectionTextColor), typeof(Color), typeof(SfSegmentedControl), Color.Default,
                propertyChanged: OnAppearanceChanged);

        public static readonly BindableProperty CornerRadiusProperty =
            BindableProperty.Create(nameof(CornerRadius), typeof(double), typeof(SfSegmentedControl), 0.0,
                propertyChanged: OnAppearanceChanged);

        public static readonly BindableProperty DisplayModeProperty =
            BindableProperty.Create(nameof(DisplayMode), typeof(SegmentDisplayMode), typeof(SfSegmentedControl), SegmentDisplayMode.Text);

        public static readonly BindableProperty FontFamilyProperty =
            BindableProperty.Create(nameof(FontFamily), typeof(string), typeof(SfSegmentedControl), default(string),
                propertyChanged: OnAppearanceChanged);

        public static readonly BindableProperty FontSizeProperty =
            BindableProperty.Create(nameof(FontSize), typeof(double), typeof(SfSegmentedControl), -1.0,
                propertyChanged: OnAppearanceChanged);

        public static readonly BindableProperty SegmentHeightProperty =
            BindableProperty.Create(nameof(SegmentHeight), typeof(double), typeof(SfSegmentedControl), -1.0,
                propertyChanged: OnAppearanceChanged);

        public static readonly BindableProperty SegmentWidthProperty =
            BindableProperty.Create(nameof(SegmentWidth), typeof(double), typeof(SfSegmentedControl), -1.0,
                propertyChanged: OnAppearanceChanged);

        public static readonly BindableProperty SelectionIndicatorSettingsProperty =
            BindableProperty.Create(nameof(SelectionIndicatorSettings), typeof(SelectionIndicatorSettings), typeof(SfSegmentedControl), default(SelectionIndicatorSettings),
                propertyChanged: OnAppearanceChanged);

        readonly Frame frame;
        readonly StackLayout segments;

        public SfSegmentedControl()
        {
            segments = new StackLayout { Orientation = StackOrientation.Horizontal, Spacing = 0 };
            frame = new Frame { Padding = 0, HasShadow = false, IsClippedToBounds = true, Content = segments };
            Content = frame;
        }

        public IEnumerable ItemsSource
        {
            get => (IEnumerable)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public int SelectedIndex
        {
            get => (int)GetValue(SelectedIndexProperty);
            set => SetValue(SelectedIndexProperty, value);
        }

        public Color BorderColor
        {
            get => (Color)GetValue(BorderColorProperty);
            set => SetValue(BorderColorProperty, value);
        }

        public Color Color
        {
            get => (Color)GetValue(ColorProperty);
            set => SetValue(ColorProperty, value);
        }

        public Color FontColor
        {
            get => (Color)GetValue(FontColorProperty);
            set => SetValue(FontColorProperty, value);
        }

        public Color SelectionTextColor
        {
            get => (Color)GetValue(SelectionTextColorProperty);
            set => SetValue(SelectionTextColorProperty, value);
        }

        public double CornerRadius
        {
            get => (double)GetValue(CornerRadiusProperty);
            set => SetValue(CornerRadiusProperty, value);
        }

        public SegmentDisplayMode DisplayMode
        {
            get => (SegmentDisplayMode)GetValue(DisplayModeProperty);
            set => SetValue(DisplayModeProperty, value);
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

        public double SegmentHeight
        {
            get => (double)GetValue(SegmentHeightProperty);
            set => SetValue(SegmentHeightProperty, value);
        }

        public double SegmentWidth
        {
            get => (double)GetValue(SegmentWidthProperty);
            set => SetValue(SegmentWidthProperty, value);
        }

        public SelectionIndicatorSettings SelectionIndicatorSettings
        {
            get => (SelectionIndicatorSettings)GetValue(SelectionIndicatorSettingsProperty);
            set => SetValue(SelectionIndicatorSettingsProperty, value);
        }

        static void OnItemsSourceChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (SfSegmentedControl)bindable;
            if (oldValue is INotifyCollectionChanged oldItems)
            {
                oldItems.CollectionChanged -= control.OnItemsChanged;
            }
            if (newValue is INotifyCollectionChanged newItems)
            {
                newItems.CollectionChanged += control.OnItemsChanged;
            }
            control.UpdateSegments();
        }

        static void OnAppearanceChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ((SfSegmentedControl)bindable).UpdateSegments();
        }

        void OnItemsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            UpdateSegments();
        }

        void UpdateSegments()
        {
            frame.BorderColor = BorderColor;
            frame.CornerRadius = (float)CornerRadius;
            segments.Children.Clear();
            if (ItemsSource == null)
            {
                return;
            }
            var index = 0;
            foreach (var item in ItemsSource)
            {
                var selected = index == SelectedIndex;
                var segment = new Label
                {
                    Text = item?.ToString(),
                    TextColor = selected ? SelectionTextColor : FontColor,
                    BackgroundColor = selected && SelectionIndicatorSettings != null ? SelectionIndicatorSettings.Color : Color,
                    FontFamily = FontFamily,
                    WidthRequest = SegmentWidth,
                    HeightRequest = SegmentHeight,
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalTextAlignment = TextAlignment.Center
                };
                if (FontSize > 0)
                {
                    segment.FontSize = FontSize;
                }
                var segmentIndex = index++;
                var tap = new TapGestureRecognizer();
                tap.Tapped += (s, e) =>
                {
                    if (IsEnabled)
                    {
                        SelectedIndex = segmentIndex;
                    }
                };
                segment.GestureRecognizers.Add(tap);
                segments.Children.Add(segment);
            }
        }
    }
}
