// Stand-in for Mono.Android's views: View and ViewGroup with Android's measure specs and measure and
// layout passes, attaching to a window, scrolling and its callback, touch dispatch to the deepest view
// under the finger, and the gesture detector that makes taps and long presses of touch events.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Views.Animations;

namespace Android.Views
{
    /// <summary>
    /// Imitates Android's view tree for a window that lists views instead of drawing them: Measure
    /// and Layout call OnMeasure and OnLayout, layout requests climb the parents, and touches go to
    /// the topmost child under the raw screen point. The gesture detector times long presses on the
    /// main looper.
    /// </summary>
    public enum ViewStates
    {
        Visible = 0,
        Invisible = 4,
        Gone = 8,
    }

    public enum LayoutDirection
    {
        Ltr = 0,
        Rtl = 1,
    }

    public enum TextDirection
    {
        Ltr = 3,
        Rtl = 4,
    }

    public enum TextAlignment
    {
        Center = 4,
    }

    [Flags]
    public enum GravityFlags
    {
        CenterVertical = 16,
        Center = 17,
    }

    public enum MeasureSpecMode
    {
        Unspecified = 0,
        Exactly = 1 << 30,
        AtMost = unchecked((int)(2u << 30)),
    }

    public enum MotionEventActions
    {
        Down = 0,
        Up = 1,
        Move = 2,
    }

    public interface IViewParent
    {
        bool IsLayoutRequested { get; }

        void RequestLayout();
    }

    public class MotionEvent : Java.Lang.Object
    {
        internal MotionEvent(MotionEventActions action, float rawX, float rawY)
        {
            Action = action;
            RawX = rawX;
            RawY = rawY;
        }

        public MotionEventActions Action { get; }

        public float RawX { get; }

        public float RawY { get; }
    }

    public class View : Java.Lang.Object
    {
        private const int MeasuredSizeMask = 0x00FFFFFF;
        private int measuredWidth;
        private int measuredHeight;
        private int minimumWidth;
        private int minimumHeight;

        public View(Context context) => Context = context;

        public Context Context { get; }

        public Resources Resources => Context.Resources;

        public IViewParent Parent { get; internal set; }

        public int Left { get; private set; }

        public int Top { get; private set; }

        public int Right { get; private set; }

        public int Bottom { get; private set; }

        public int Width => Right - Left;

        public int Height => Bottom - Top;

        public int MeasuredWidth => measuredWidth & MeasuredSizeMask;

        public int MeasuredHeight => measuredHeight & MeasuredSizeMask;

        public int ScrollX { get; private set; }

        public int ScrollY { get; private set; }

        public int PaddingLeft { get; private set; }

        public int PaddingTop { get; private set; }

        public int PaddingRight { get; private set; }

        public int PaddingBottom { get; private set; }

        public ViewStates Visibility { get; set; }

        public LayoutDirection LayoutDirection { get; set; }

        public TextDirection TextDirection { get; set; }

        public TextAlignment TextAlignment { get; set; }

        public string ContentDescription { get; set; }

        public Drawable Background { get; set; }

        public ViewGroup.LayoutParams LayoutParameters { get; set; }

        public bool IsInEditMode => false;

        public bool NestedScrollingEnabled { get; set; }

        public bool HorizontalScrollBarEnabled { get; set; }

        public bool VerticalScrollBarEnabled { get; set; }

        public Animation Animation { get; private set; }

        public bool IsAttachedToWindow { get; private set; }

        public bool IsLayoutRequested { get; private set; }

        /// <summary>
        /// Only the minimum set on the view; Android also takes the background's minimum width when
        /// that is larger.
        /// </summary>
        protected int SuggestedMinimumWidth => minimumWidth;

        protected int SuggestedMinimumHeight => minimumHeight;

        public static int ResolveSize(int size, int measureSpec) => MeasureSpec.GetMode(measureSpec) switch
        {
            MeasureSpecMode.Exactly => MeasureSpec.GetSize(measureSpec),
            MeasureSpecMode.AtMost => Math.Min(size, MeasureSpec.GetSize(measureSpec)),
            _ => size,
        } & MeasuredSizeMask;

        /// <summary>
        /// Calls OnMeasure and nothing else. Android caches measures and throws
        /// IllegalStateException when OnMeasure never calls SetMeasuredDimension; this stub does
        /// neither.
        /// </summary>
        public void Measure(int widthMeasureSpec, int heightMeasureSpec) => OnMeasure(widthMeasureSpec, heightMeasureSpec);

        /// <summary>
        /// Sets the frame, telling the view when its size changed, and lays out its content.
        /// </summary>
        public void Layout(int l, int t, int r, int b)
        {
            int oldWidth = Width, oldHeight = Height;
            var changed = l != Left || t != Top || r != Right || b != Bottom;
            (Left, Top, Right, Bottom) = (l, t, r, b);
            if (Width != oldWidth || Height != oldHeight)
                OnSizeChanged(Width, Height, oldWidth, oldHeight);
            // OnLayout runs on every call here. Android skips it when the frame is unchanged and
            // no measure has run since the last layout.
            OnLayout(changed, l, t, r, b);
            IsLayoutRequested = false;
        }

        /// <summary>
        /// Asks for a measure and layout pass: the request goes up to the window.
        /// </summary>
        public void RequestLayout()
        {
            IsLayoutRequested = true;
            if (Parent != null && !Parent.IsLayoutRequested)
                Parent.RequestLayout();
        }

        public bool Post(Java.Lang.IRunnable action)
        {
            Looper.MainLooper.Post(action.Run, 0);
            return true;
        }

        /// <summary>
        /// Nothing is drawn: the window lists what the views show.
        /// </summary>
        public void PostInvalidate()
        {
        }

        /// <summary>
        /// Unlike Android, this and SetMinimumHeight do not call RequestLayout.
        /// </summary>
        public void SetMinimumWidth(int minWidth) => minimumWidth = minWidth;

        public void SetMinimumHeight(int minHeight) => minimumHeight = minHeight;

        public void SetBackgroundColor(Color color) => Background = new ColorDrawable(color);

        public void SetBackgroundResource(int resid) => Background = Resources.GetDrawable(resid);

        /// <summary>
        /// Android requests a layout when the padding changes; this stub does not.
        /// </summary>
        public void SetPadding(int left, int top, int right, int bottom) =>
            (PaddingLeft, PaddingTop, PaddingRight, PaddingBottom) = (left, top, right, bottom);

        /// <summary>
        /// Keeps the animation; nothing is drawn, so it does not run.
        /// </summary>
        public void StartAnimation(Animation animation) => Animation = animation;

        public void GetLocationOnScreen(int[] location)
        {
            int x = Left, y = Top;
            for (var parent = Parent as View; parent != null; parent = parent.Parent as View)
            {
                x += parent.Left - parent.ScrollX;
                y += parent.Top - parent.ScrollY;
            }

            location[0] = x;
            location[1] = y;
        }

        public virtual void ScrollTo(int x, int y)
        {
            if (x == ScrollX && y == ScrollY)
                return;
            int oldX = ScrollX, oldY = ScrollY;
            (ScrollX, ScrollY) = (x, y);
            OnScrollChanged(x, y, oldX, oldY);
        }

        public virtual bool DispatchTouchEvent(MotionEvent e) => OnTouchEvent(e);

        public virtual bool OnTouchEvent(MotionEvent e) => false;

        public virtual void ComputeScroll()
        {
        }

        internal bool Contains(MotionEvent e)
        {
            var location = new int[2];
            GetLocationOnScreen(location);
            return e.RawX >= location[0] && e.RawX < location[0] + Width && e.RawY >= location[1] && e.RawY < location[1] + Height;
        }

        internal virtual void DispatchAttachedToWindow()
        {
            if (IsAttachedToWindow)
                return;
            IsAttachedToWindow = true;
            OnAttachedToWindow();
        }

        internal virtual void DispatchDetachedFromWindow()
        {
            if (!IsAttachedToWindow)
                return;
            OnDetachedFromWindow();
            IsAttachedToWindow = false;
        }

        /// <summary>
        /// Android's default: the minimum size, or what an exact or at-most spec gives.
        /// </summary>
        protected virtual void OnMeasure(int widthMeasureSpec, int heightMeasureSpec) =>
            SetMeasuredDimension(GetDefaultSize(minimumWidth, widthMeasureSpec), GetDefaultSize(minimumHeight, heightMeasureSpec));

        protected void SetMeasuredDimension(int measuredWidth, int measuredHeight) =>
            (this.measuredWidth, this.measuredHeight) = (measuredWidth, measuredHeight);

        protected virtual void OnLayout(bool changed, int left, int top, int right, int bottom)
        {
        }

        protected virtual void OnSizeChanged(int w, int h, int oldw, int oldh)
        {
        }

        protected virtual void OnAttachedToWindow()
        {
        }

        protected virtual void OnDetachedFromWindow()
        {
        }

        protected virtual void OnScrollChanged(int l, int t, int oldl, int oldt)
        {
        }

        private static int GetDefaultSize(int size, int measureSpec) =>
            MeasureSpec.GetMode(measureSpec) == MeasureSpecMode.Unspecified ? size : MeasureSpec.GetSize(measureSpec);

        public static class MeasureSpec
        {
            private const int ModeMask = 3 << 30;

            public static int MakeMeasureSpec(int size, MeasureSpecMode mode) => (size & ~ModeMask) | ((int)mode & ModeMask);

            public static int GetSize(int measureSpec) => measureSpec & ~ModeMask;

            public static MeasureSpecMode GetMode(int measureSpec) => (MeasureSpecMode)(measureSpec & ModeMask);
        }
    }

    public abstract class ViewGroup : View, IViewParent
    {
        private readonly List<View> children = new List<View>();
        private View touchTarget;

        protected ViewGroup(Context context) : base(context)
        {
        }

        public int ChildCount => children.Count;

        public View GetChildAt(int index) => index >= 0 && index < children.Count ? children[index] : null;

        public int IndexOfChild(View child) => children.IndexOf(child);

        public void AddView(View child) => AddView(child, -1);

        /// <summary>
        /// Adds the child at the index (-1: last); a child that has a parent cannot be added.
        /// </summary>
        public void AddView(View child, int index)
        {
            if (child.Parent != null)
                throw new Java.Lang.IllegalStateException("The specified child already has a parent. You must call removeView() on the child's parent first.");
            children.Insert(index < 0 ? children.Count : index, child);
            child.Parent = this;
            child.LayoutParameters ??= GenerateDefaultLayoutParams();
            RequestLayout();
            if (IsAttachedToWindow)
                child.DispatchAttachedToWindow();
        }

        public void RemoveViewAt(int index)
        {
            var child = children[index];
            children.RemoveAt(index);
            child.DispatchDetachedFromWindow();
            child.Parent = null;
            RequestLayout();
        }

        public void RemoveAllViews()
        {
            while (children.Count > 0)
                RemoveViewAt(children.Count - 1);
        }

        /// <summary>
        /// The window lists what lies inside each parent, so children are always clipped.
        /// </summary>
        public void SetClipChildren(bool clipChildren)
        {
        }

        /// <summary>
        /// The touch goes to the topmost child under it that takes it, and the rest of the gesture
        /// follows it there; with no such child, the group itself gets it.
        /// </summary>
        public override bool DispatchTouchEvent(MotionEvent e)
        {
            // There is no interception step. Android first asks the group's OnInterceptTouchEvent,
            // which can take the gesture from a child.
            if (e.Action == MotionEventActions.Down)
            {
                touchTarget = null;
                for (int i = children.Count - 1; i >= 0 && touchTarget == null; i--)
                {
                    var child = children[i];
                    if (child.Visibility == ViewStates.Visible && child.Contains(e) && child.DispatchTouchEvent(e))
                        touchTarget = child;
                }
            }
            else if (touchTarget != null)
            {
                var target = touchTarget;
                if (e.Action == MotionEventActions.Up)
                    touchTarget = null;
                return target.DispatchTouchEvent(e);
            }

            return touchTarget != null || OnTouchEvent(e);
        }

        /// <summary>
        /// Android's spec for a child: an exact size, or the parent's size less what is used, exactly
        /// for a match-parent child of an exact parent, at most for a wrap-content one.
        /// </summary>
        public static int GetChildMeasureSpec(int spec, int padding, int childDimension)
        {
            var mode = MeasureSpec.GetMode(spec);
            var size = Math.Max(0, MeasureSpec.GetSize(spec) - padding);
            if (childDimension >= 0)
                return MeasureSpec.MakeMeasureSpec(childDimension, MeasureSpecMode.Exactly);
            return MeasureSpec.MakeMeasureSpec(size, childDimension == LayoutParams.MatchParent || mode == MeasureSpecMode.Unspecified ? mode : MeasureSpecMode.AtMost);
        }

        /// <summary>
        /// No margins are added, since these layout params have none. Android reads them from
        /// MarginLayoutParams.
        /// </summary>
        protected virtual void MeasureChildWithMargins(View child, int parentWidthMeasureSpec, int widthUsed, int parentHeightMeasureSpec, int heightUsed) =>
            child.Measure(
                GetChildMeasureSpec(parentWidthMeasureSpec, PaddingLeft + PaddingRight + widthUsed, child.LayoutParameters.Width),
                GetChildMeasureSpec(parentHeightMeasureSpec, PaddingTop + PaddingBottom + heightUsed, child.LayoutParameters.Height));

        protected virtual LayoutParams GenerateDefaultLayoutParams() => new LayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent);

        protected abstract override void OnLayout(bool changed, int l, int t, int r, int b);

        internal override void DispatchAttachedToWindow()
        {
            base.DispatchAttachedToWindow();
            foreach (var child in children.ToArray())
                child.DispatchAttachedToWindow();
        }

        internal override void DispatchDetachedFromWindow()
        {
            foreach (var child in children.ToArray())
                child.DispatchDetachedFromWindow();
            base.DispatchDetachedFromWindow();
        }

        public class LayoutParams : Java.Lang.Object
        {
            public const int MatchParent = -1;
            public const int WrapContent = -2;

            public LayoutParams(int width, int height)
            {
                Width = width;
                Height = height;
            }

            public int Width;
            public int Height;
        }
    }

    /// <summary>
    /// Makes taps and long presses of a view's touch events: a down and an up is a tap, a down held
    /// for the long-press time is a long press, and a move cancels both.
    /// </summary>
    public class GestureDetector : Java.Lang.Object
    {
        private const long LongPressTimeout = 500;
        private readonly IOnGestureListener listener;
        private Action longPress;

        public GestureDetector(Context context, IOnGestureListener listener) => this.listener = listener;

        public bool OnTouchEvent(MotionEvent e)
        {
            switch (e.Action)
            {
                case MotionEventActions.Down:
                    Looper.MainLooper.Remove(longPress);
                    longPress = () =>
                    {
                        longPress = null;
                        listener.OnLongPress(e);
                    };
                    Looper.MainLooper.Post(longPress, LongPressTimeout);
                    return listener.OnDown(e);
                case MotionEventActions.Up when longPress != null:
                    Looper.MainLooper.Remove(longPress);
                    longPress = null;
                    return listener.OnSingleTapUp(e);
                // Any move, however small, cancels the tap and the long press and calls no
                // OnScroll. Android waits until the finger passes the touch slop, then reports
                // scrolls and flings; this stub also never calls OnShowPress.
                default:
                    Looper.MainLooper.Remove(longPress);
                    longPress = null;
                    return false;
            }
        }

        public interface IOnGestureListener
        {
            bool OnDown(MotionEvent e);

            bool OnFling(MotionEvent e1, MotionEvent e2, float velocityX, float velocityY);

            void OnLongPress(MotionEvent e);

            bool OnScroll(MotionEvent e1, MotionEvent e2, float distanceX, float distanceY);

            void OnShowPress(MotionEvent e);

            bool OnSingleTapUp(MotionEvent e);
        }
    }
}

namespace Android.Views.Animations
{
    public class Animation : Java.Lang.Object
    {
        public long Duration { get; set; }

        public long StartOffset { get; set; }
    }

    public class TranslateAnimation : Animation
    {
        /// <summary>
        /// The deltas are ignored; Android keeps them to move the view while the animation runs.
        /// </summary>
        public TranslateAnimation(float fromXDelta, float toXDelta, float fromYDelta, float toYDelta)
        {
        }
    }

    public class AlphaAnimation : Animation
    {
        /// <summary>
        /// The alphas are ignored, unlike in Android.
        /// </summary>
        public AlphaAnimation(float fromAlpha, float toAlpha)
        {
        }
    }
}
