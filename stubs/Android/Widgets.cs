// Stand-in for Mono.Android's widgets: FrameLayout's measure and layout, ScrollView's scrolling
// within its child, TextView's measuring of its text, and the other widgets 002 creates.
using System;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;

namespace Android.Widget
{
    public class FrameLayout : ViewGroup
    {
        public FrameLayout(Context context) : base(context)
        {
        }

        /// <summary>
        /// Measures each child that is not gone and takes the largest, within the spec.
        /// </summary>
        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            int width = 0, height = 0;
            for (int i = 0; i < ChildCount; i++)
            {
                var child = GetChildAt(i);
                if (child.Visibility == ViewStates.Gone)
                    continue;
                MeasureChildWithMargins(child, widthMeasureSpec, 0, heightMeasureSpec, 0);
                width = Math.Max(width, child.MeasuredWidth);
                height = Math.Max(height, child.MeasuredHeight);
            }

            SetMeasuredDimension(
                ResolveSize(Math.Max(width + PaddingLeft + PaddingRight, SuggestedMinimumWidth), widthMeasureSpec),
                ResolveSize(Math.Max(height + PaddingTop + PaddingBottom, SuggestedMinimumHeight), heightMeasureSpec));
        }

        /// <summary>
        /// Each child at the top left, at its measured size.
        /// </summary>
        protected override void OnLayout(bool changed, int left, int top, int right, int bottom)
        {
            for (int i = 0; i < ChildCount; i++)
            {
                var child = GetChildAt(i);
                if (child.Visibility != ViewStates.Gone)
                    child.Layout(PaddingLeft, PaddingTop, PaddingLeft + child.MeasuredWidth, PaddingTop + child.MeasuredHeight);
            }
        }

        protected override LayoutParams GenerateDefaultLayoutParams() => new LayoutParams(LayoutParams.MatchParent, LayoutParams.MatchParent);
    }

    /// <summary>
    /// Scrolls its one child vertically, never past the child's ends.
    /// </summary>
    public class ScrollView : FrameLayout
    {
        // Read by name, through Java reflection, by views that watch the fling.
        private readonly OverScroller mScroller = new OverScroller();

        public ScrollView(Context context) : base(context)
        {
        }

        public bool SmoothScrollingEnabled { get; set; }

        /// <summary>
        /// Scrolls at once, as Android does when the last scroll was a moment ago.
        /// </summary>
        public void SmoothScrollTo(int x, int y)
        {
            mScroller.AbortAnimation();
            ScrollTo(x, y);
        }

        public override void ScrollTo(int x, int y)
        {
            var child = GetChildAt(0);
            if (child != null)
                base.ScrollTo(Clamp(x, Width - PaddingLeft - PaddingRight, child.Width), Clamp(y, Height - PaddingTop - PaddingBottom, child.Height));
        }

        /// <summary>
        /// Lays the child out, then keeps the scroll position within the child's new size.
        /// </summary>
        protected override void OnLayout(bool changed, int left, int top, int right, int bottom)
        {
            base.OnLayout(changed, left, top, right, bottom);
            ScrollTo(ScrollX, ScrollY);
        }

        private static int Clamp(int n, int my, int child) => my >= child || n < 0 ? 0 : Math.Min(n, child - my);
    }

    /// <summary>
    /// ScrollView's fling animator. ScrollView here scrolls at once, so it never runs.
    /// </summary>
    public class OverScroller : Java.Lang.Object
    {
        public bool IsFinished => true;

        public bool IsOverScrolled => false;

        public int CurrX => 0;

        public int CurrY => 0;

        public int FinalY => 0;

        public bool ComputeScrollOffset() => false;

        public void AbortAnimation()
        {
        }
    }

    /// <summary>
    /// Shows a text: a character is 0.6 of the text size wide and a line 1.4 of it high, and the text
    /// wraps at the width it may take unless it is set to one line.
    /// </summary>
    public class TextView : View
    {
        private float textSizePixels;
        private bool singleLine;

        public TextView(Context context) : base(context) => TextSize = 14;

        public string Text { get; set; } = "";

        public GravityFlags Gravity { get; set; }

        public Typeface Typeface { get; set; }

        /// <summary>
        /// The text size in scaled pixels.
        /// </summary>
        public float TextSize
        {
            get => textSizePixels / Resources.DisplayMetrics.Density;
            set => textSizePixels = value * Resources.DisplayMetrics.Density;
        }

        /// <summary>
        /// The window lists texts, not their colours.
        /// </summary>
        public void SetTextColor(Color color)
        {
        }

        public void SetSingleLine(bool singleLine) => this.singleLine = singleLine;

        /// <summary>
        /// The size of the text within the width.
        /// </summary>
        internal static (double Width, double Height) MeasureText(string text, double textSize, double width, bool singleLine)
        {
            var textWidth = text.Length * textSize * 0.6;
            var lines = singleLine ? 1 : Math.Max(1, Math.Ceiling(textWidth / Math.Max(1, width)));
            return (Math.Min(textWidth, width), lines * textSize * 1.4);
        }

        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            var available = MeasureSpec.GetMode(widthMeasureSpec) == MeasureSpecMode.Unspecified ? double.PositiveInfinity : MeasureSpec.GetSize(widthMeasureSpec) - PaddingLeft - PaddingRight;
            var (width, height) = MeasureText(Text, textSizePixels, available, singleLine);
            SetMeasuredDimension(
                ResolveSize(Math.Max((int)Math.Ceiling(width) + PaddingLeft + PaddingRight, SuggestedMinimumWidth), widthMeasureSpec),
                ResolveSize(Math.Max((int)Math.Ceiling(height) + PaddingTop + PaddingBottom, SuggestedMinimumHeight), heightMeasureSpec));
        }
    }

    /// <summary>
    /// 002 shows an image expander only on a path it never takes.
    /// </summary>
    public class ImageView : View
    {
        public ImageView(Context context) : base(context)
        {
        }

        public void SetImageDrawable(Drawable drawable)
        {
        }

        public void SetImageResource(int resId)
        {
        }
    }

    public class ProgressBar : View
    {
        public ProgressBar(Context context) : base(context)
        {
        }
    }
}
