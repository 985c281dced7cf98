using System;
using Xamarin.Forms;

namespace MIDALIA.Forms.Controls
{
    /// <summary>
    /// Pinching zooms its content (1 to 4 times), panning then moves the zoomed content within its
    /// bounds; IsZooming tells whether the content is zoomed in, so a carousel around it can stop
    /// taking pans meanwhile.
    /// </summary>
    public class PinchToZoomContainer : ContentView
    {
        private const double MaximumScale = 4;

        public static readonly BindableProperty IsZoomingProperty = BindableProperty.Create(nameof(IsZooming), typeof(bool), typeof(PinchToZoomContainer), false, BindingMode.TwoWay);

        private double startX;
        private double startY;

        public PinchToZoomContainer()
        {
            var pinch = new PinchGestureRecognizer();
            pinch.PinchUpdated += OnPinchUpdated;
            GestureRecognizers.Add(pinch);
            var pan = new PanGestureRecognizer();
            pan.PanUpdated += OnPanUpdated;
            GestureRecognizers.Add(pan);
        }

        public bool IsZooming
        {
            get => (bool)GetValue(IsZoomingProperty);
            set => SetValue(IsZoomingProperty, value);
        }

        private void OnPinchUpdated(object sender, PinchGestureUpdatedEventArgs e)
        {
            if (Content != null && e.Status == GestureStatus.Running)
            {
                // e.Scale is the change since the last update.
                Content.Scale = Math.Max(1, Math.Min(MaximumScale, Content.Scale * e.Scale));
                MoveTo(Content.TranslationX, Content.TranslationY);
                IsZooming = Content.Scale > 1;
            }
        }

        private void OnPanUpdated(object sender, PanUpdatedEventArgs e)
        {
            if (Content == null || Content.Scale <= 1)
            {
                return;
            }
            if (e.StatusType == GestureStatus.Started)
            {
                startX = Content.TranslationX;
                startY = Content.TranslationY;
            }
            else if (e.StatusType == GestureStatus.Running)
            {
                MoveTo(startX + e.TotalX, startY + e.TotalY);
            }
        }

        /// <summary>
        /// Moves the content, scaled around its centre, no further than its edges go.
        /// </summary>
        private void MoveTo(double x, double y)
        {
            var maxX = Content.Width * (Content.Scale - 1) / 2;
            var maxY = Content.Height * (Content.Scale - 1) / 2;
            Content.TranslationX = Math.Max(-maxX, Math.Min(maxX, x));
            Content.TranslationY = Math.Max(-maxY, Math.Min(maxY, y));
        }
    }
}
