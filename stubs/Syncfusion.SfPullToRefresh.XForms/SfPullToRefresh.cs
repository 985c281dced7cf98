// Stand-in for Syncfusion's SfPullToRefresh (Syncfusion.SfPullToRefresh.XForms): a plain
// Xamarin.Forms view with only the members this app uses.
using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace Syncfusion.SfPullToRefresh.XForms
{
    /// <summary>
    /// Puts the pullable content and an ActivityIndicator in one Grid, with the content inserted at
    /// index 0 so the indicator draws above it, and turns a pan's last TotalY into a refresh once
    /// the pan completes.
    /// </summary>
    public enum TransitionMode
    {
        /// <summary>
        /// Syncfusion's enum also has Push; this stub offers only SlideOnTop.
        /// </summary>
        SlideOnTop
    }

    /// <summary>
    /// Hosts PullableContent. A pull (a downward pan) of at least PullingThreshold, while not
    /// refreshing, sets IsRefreshing, raises Refreshing and runs RefreshCommand and Command; the
    /// owner sets IsRefreshing back to false when done. A refresh indicator shows while
    /// IsRefreshing or IsBusy.
    /// </summary>
    public class SfPullToRefresh : ContentView
    {
        public static readonly BindableProperty PullableContentProperty =
            BindableProperty.Create(nameof(PullableContent), typeof(View), typeof(SfPullToRefresh), default(View),
                propertyChanged: OnPullableContentChanged);

        public static readonly BindableProperty IsRefreshingProperty =
            BindableProperty.Create(nameof(IsRefreshing), typeof(bool), typeof(SfPullToRefresh), false, BindingMode.TwoWay,
                propertyChanged: (b, o, n) => ((SfPullToRefresh)b).UpdateIndicator());

        public static readonly BindableProperty IsBusyProperty =
            BindableProperty.Create(nameof(IsBusy), typeof(bool), typeof(SfPullToRefresh), false,
                propertyChanged: (b, o, n) => ((SfPullToRefresh)b).UpdateIndicator());

        public static readonly BindableProperty RefreshCommandProperty =
            BindableProperty.Create(nameof(RefreshCommand), typeof(ICommand), typeof(SfPullToRefresh), default(ICommand));

        public static readonly BindableProperty CommandProperty =
            BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(SfPullToRefresh), default(ICommand));

        public static readonly BindableProperty PullingThresholdProperty =
            BindableProperty.Create(nameof(PullingThreshold), typeof(double), typeof(SfPullToRefresh), 100.0);

        public static readonly BindableProperty RefreshContentHeightProperty =
            BindableProperty.Create(nameof(RefreshContentHeight), typeof(double), typeof(SfPullToRefresh), 30.0,
                propertyChanged: (b, o, n) => ((SfPullToRefresh)b).indicator.HeightRequest = (double)n);

        public static readonly BindableProperty RefreshContentWidthProperty =
            BindableProperty.Create(nameof(RefreshContentWidth), typeof(double), typeof(SfPullToRefresh), 30.0,
                propertyChanged: (b, o, n) => ((SfPullToRefresh)b).indicator.WidthRequest = (double)n);

        public static readonly BindableProperty RefreshContentThresholdProperty =
            BindableProperty.Create(nameof(RefreshContentThreshold), typeof(double), typeof(SfPullToRefresh), 30.0,
                propertyChanged: (b, o, n) => ((SfPullToRefresh)b).indicator.Margin = new Thickness(0, (double)n, 0, 0));

        public static readonly BindableProperty TransitionModeProperty =
            BindableProperty.Create(nameof(TransitionMode), typeof(TransitionMode), typeof(SfPullToRefresh), TransitionMode.SlideOnTop);

        readonly Grid grid = new Grid();
        readonly ActivityIndicator indicator = new ActivityIndicator
        {
            IsVisible = false,
            WidthRequest = 30,
            HeightRequest = 30,
            Margin = new Thickness(0, 30, 0, 0),
            HorizontalOptions = LayoutOptions.Center,
            VerticalOptions = LayoutOptions.Start
        };
        double pulled;

        public SfPullToRefresh()
        {
            grid.Children.Add(indicator);
            Content = grid;
            var pan = new PanGestureRecognizer();
            pan.PanUpdated += OnPanUpdated;
            GestureRecognizers.Add(pan);
        }

        public event EventHandler Refreshing;

        public View PullableContent
        {
            get => (View)GetValue(PullableContentProperty);
            set => SetValue(PullableContentProperty, value);
        }

        public bool IsRefreshing
        {
            get => (bool)GetValue(IsRefreshingProperty);
            set => SetValue(IsRefreshingProperty, value);
        }

        public bool IsBusy
        {
            get => (bool)GetValue(IsBusyProperty);
            set => SetValue(IsBusyProperty, value);
        }

        public ICommand RefreshCommand
        {
            get => (ICommand)GetValue(RefreshCommandProperty);
            set => SetValue(RefreshCommandProperty, value);
        }

        public ICommand Command
        {
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        public double PullingThreshold
        {
            get => (double)GetValue(PullingThresholdProperty);
            set => SetValue(PullingThresholdProperty, value);
        }

        /// <summary>
        /// The same as PullingThreshold, under the spelling one page uses.
        /// </summary>
        public double PullingThershold
        {
            get => PullingThreshold;
            set => PullingThreshold = value;
        }

        public double RefreshContentHeight
        {
            get => (double)GetValue(RefreshContentHeightProperty);
            set => SetValue(RefreshContentHeightProperty, value);
        }

        public double RefreshContentWidth
        {
            get => (double)GetValue(RefreshContentWidthProperty);
            set => SetValue(RefreshContentWidthProperty, value);
        }

        /// <summary>
        /// How far below the top the refresh indicator shows.
        /// </summary>
        public double RefreshContentThreshold
        {
            get => (double)GetValue(RefreshContentThresholdProperty);
            set => SetValue(RefreshContentThresholdProperty, value);
        }

        /// <summary>
        /// This stub only stores the mode and moves nothing by it, whereas Syncfusion's view uses
        /// it to choose how the content and indicator move.
        /// </summary>
        public TransitionMode TransitionMode
        {
            get => (TransitionMode)GetValue(TransitionModeProperty);
            set => SetValue(TransitionModeProperty, value);
        }

        static void OnPullableContentChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var pullToRefresh = (SfPullToRefresh)bindable;
            if (oldValue is View oldContent)
            {
                pullToRefresh.grid.Children.Remove(oldContent);
            }
            if (newValue is View newContent)
            {
                pullToRefresh.grid.Children.Insert(0, newContent);
            }
        }

        void OnPanUpdated(object sender, PanUpdatedEventArgs e)
        {
            if (e.StatusType == GestureStatus.Running)
            {
                // This stub only records the distance and shows no progress while the pan runs,
                // unlike Syncfusion's view, which draws the pull as it goes.
                pulled = e.TotalY;
                return;
            }
            if (e.StatusType == GestureStatus.Completed && pulled >= PullingThreshold && !IsRefreshing)
            {
                IsRefreshing = true;
                Refreshing?.Invoke(this, EventArgs.Empty);
                Execute(RefreshCommand);
                Execute(Command);
            }
            pulled = 0;
        }

        static void Execute(ICommand command)
        {
            if (command?.CanExecute(null) == true)
            {
                command.Execute(null);
            }
        }

        void UpdateIndicator()
        {
            indicator.IsVisible = indicator.IsRunning = IsRefreshing || IsBusy;
        }
    }
}
