// Stand-in for Syncfusion's Android effects view (Syncfusion.XForms.Android.EffectsView), which 002
// lays over a row for the Material ripple: nothing is drawn, so an effect ends as it starts.
using System;
using Android.Content;
using Android.Graphics;
using Android.Views;

namespace Syncfusion.XForms.Android.EffectsView
{
    public enum SfEffects
    {
        Ripple,
    }

    public enum RippleStartPosition
    {
        Top,
    }

    public class SfEffectsViewRenderer : ViewGroup
    {
        public SfEffectsViewRenderer(Context context) : base(context)
        {
        }

        public event EventHandler AnimationCompleted;

        public float RippleAnimationDuration { get; set; }

        public bool ShouldIgnoreTouches { get; set; }

        public Color RippleColor { get; set; }

        public void ApplyEffects(SfEffects effects, RippleStartPosition startPosition) => AnimationCompleted?.Invoke(this, EventArgs.Empty);

        public void Reset()
        {
        }

        protected override void OnLayout(bool changed, int l, int t, int r, int b)
        {
        }
    }
}
