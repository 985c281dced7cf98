/*
 * Draws a horizontal Xamarin.Forms progress bar with an optional percentage label beside it. The
 * bar and the label are built once in the constructor and bound back to this control's own
 * bindable properties. Progress is the exception: the Score change callback pushes it, because
 * ProgressBar takes 0 to 1 while Score runs from 0 to 100.
 */
using Xamarin.Forms;

namespace MIDALIA.Forms.Controls.ProgressBar
{
    /// <summary>
    /// A bar filled to Score percent, with the percentage beside it while IsLabelVisible.
    /// </summary>
    public class CustomLinearProgressBar : ContentView
    {
        public static readonly BindableProperty BarColorProperty = BindableProperty.Create(nameof(BarColor), typeof(Color), typeof(CustomLinearProgressBar), Color.Default);

        /// <summary>
        /// The default -1 is the Xamarin.Forms value for no height request, so the bar keeps its
        /// natural height until BarHeight is set.
        /// </summary>
        public static readonly BindableProperty BarHeightProperty = BindableProperty.Create(nameof(BarHeight), typeof(double), typeof(CustomLinearProgressBar), -1d);

        public static readonly BindableProperty IsLabelVisibleProperty = BindableProperty.Create(nameof(IsLabelVisible), typeof(bool), typeof(CustomLinearProgressBar), true);

        /// <summary>
        /// The callback divides by 100, so a Score of 75 sets Progress to 0.75. It runs only on a
        /// change, so the default 0 never reaches the bar, which also starts at 0.
        /// </summary>
        public static readonly BindableProperty ScoreProperty = BindableProperty.Create(nameof(Score), typeof(double), typeof(CustomLinearProgressBar), 0d, propertyChanged: (b, o, n) => ((CustomLinearProgressBar)b).bar.Progress = (double)n / 100);

        // The namespace of this control hides Xamarin.Forms.ProgressBar here.
        private readonly Xamarin.Forms.ProgressBar bar = new Xamarin.Forms.ProgressBar { HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.Center };

        public CustomLinearProgressBar()
        {
            bar.SetBinding(Xamarin.Forms.ProgressBar.ProgressColorProperty, new Binding(nameof(BarColor), source: this));
            bar.SetBinding(HeightRequestProperty, new Binding(nameof(BarHeight), source: this));

            var label = new Label { VerticalOptions = LayoutOptions.Center };
            // The format rounds to a whole number with no decimals, so a Score of 66.6 shows as
            // 67%.
            label.SetBinding(Label.TextProperty, new Binding(nameof(Score), stringFormat: "{0:0}%", source: this));
            label.SetBinding(IsVisibleProperty, new Binding(nameof(IsLabelVisible), source: this));

            Content = new StackLayout { Orientation = StackOrientation.Horizontal, Children = { bar, label } };
        }

        public Color BarColor
        {
            get => (Color)GetValue(BarColorProperty);
            set => SetValue(BarColorProperty, value);
        }

        public double BarHeight
        {
            get => (double)GetValue(BarHeightProperty);
            set => SetValue(BarHeightProperty, value);
        }

        public bool IsLabelVisible
        {
            get => (bool)GetValue(IsLabelVisibleProperty);
            set => SetValue(IsLabelVisibleProperty, value);
        }

        /// <summary>
        /// The percentage done, 0 to 100.
        /// </summary>
        public double Score
        {
            get => (double)GetValue(ScoreProperty);
            set => SetValue(ScoreProperty, value);
        }
    }
}
