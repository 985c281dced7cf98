/*
 * Holds an empty NamespaceDoc class and ExtendedScrollView, the vertical scroll view that hosts a
 * TreeNodeContainer as its first child inside an SfTreeView parent. At construction the view takes
 * the base ScrollView's private OverScroller through Java reflection. ComputeScroll then drives
 * fling and smooth-scroll animation by posting ScrollTo steps to a main-looper Handler. Every
 * scroll change is forwarded to the container so its ScrollOffset tracks ScrollY, and the first
 * measure after the tree view is loaded posts the tree view's loaded event. Dispose drops the
 * scroller reference and releases the handler.
 */
using Android.OS;
using Android.Runtime;
using System;
using Android.Content;
namespace Syncfusion.Android.TreeView
{
    class NamespaceDoc
    {    
    }
    [Preserve(AllMembers = true)]
    internal class ExtendedScrollView : global::Android.Widget.ScrollView, IDisposable
    {
        /// <summary>
        /// The same object as the base ScrollView's internal scroller, obtained by GetScroller. It
        /// stays null if the reflection fails.
        /// </summary>
        private global::Android.Widget.OverScroller scroller;

        /// <summary>
        /// Main-looper handler that defers scroll steps and the loaded event to the UI thread's
        /// queue.
        /// </summary>
        private Handler mainHandler;

        /// <summary>
        /// The first child cast to TreeNodeContainer. It is null when there are no children, when
        /// the child has another type, or when the lookup throws.
        /// </summary>
        private TreeNodeContainer Container
        {
            get
            {
                try
                {
                    if (this.ChildCount > 0)
                    {
                        return this.GetChildAt(0) as TreeNodeContainer;
                    }
                    else
                    {
                        return null;
                    }
                }
                catch
                {
                    return null;
                }
            }
        }

        private SfTreeView TreeView
        {
            get
            {
                // A zero handle means the Java peer is gone, so null is returned instead of
                // touching a released native view.
                if (this.Handle == IntPtr.Zero)
                {
                    return null;
                }
                else
                {
                    return Parent as SfTreeView;
                }
            }
        }

        internal global::Android.Widget.OverScroller Scroller
        {
            get { return scroller; }
            set { scroller = value; }
        }

        public ExtendedScrollView(Context context)
            : base(context)
        {
            this.SmoothScrollingEnabled = true;
            this.SetBackgroundColor(global::Android.Graphics.Color.Transparent);
            // Nested scrolling is turned on only on API levels above 19.
            if ((int)Build.VERSION.SdkInt > 19)
            {
                this.NestedScrollingEnabled = true;
            }

            // Must run before any scroll is computed; ComputeScroll does nothing without Scroller.
            GetScroller();
            mainHandler = new Handler(Looper.MainLooper);
        }

        /// <summary>
        /// The base class still handles the scrolling, but true is always returned, so this view
        /// consumes every touch event it receives, including ones the base did not handle.
        /// </summary>
        public override bool OnTouchEvent(global::Android.Views.MotionEvent e)
        {
            base.OnTouchEvent(e);
            return true;
        }

        /// <summary>
        /// The framework calls this during drawing while a scroll animates. Each step is posted
        /// rather than applied at once, so the posted step rechecks the container, scroller and
        /// tree view, since any of them may be gone by then.
        /// </summary>
        public override void ComputeScroll()
        {
            // Nothing to do without a scroller, or once the animation has no new offset.
            if (Scroller == null || !Scroller.ComputeScrollOffset())
            {
                return;
            }

            Java.Lang.Runnable run = new Java.Lang.Runnable(() =>
            {
                if (Container != null && Scroller != null && TreeView != null)
                {
                    // && binds tighter than ||, so the abort runs in either of two cases. In the
                    // first, the animation is still running but is already at its final Y. In the
                    // second, an overscrolled animation targets a positive Y above the current
                    // offset.
                    if (!Scroller.IsFinished && Scroller.FinalY == this.ScrollY || Scroller.FinalY < this.ScrollY && Scroller.FinalY > 0 && this.Scroller.IsOverScrolled)
                    {
                        Scroller.AbortAnimation();
                        return;
                    }

                    // Applying the current position and requesting a redraw makes the framework
                    // call ComputeScroll again for the next step.
                    this.ScrollTo(Scroller.CurrX, Scroller.CurrY);
                    this.PostInvalidate();
                }
            });

            if (mainHandler != null)
            {
                mainHandler.Post(run);
            }
        }

        protected override void OnAttachedToWindow()
        {
            base.OnAttachedToWindow();
            // Horizontal bars are always off. The vertical bar follows IsScrollBarVisible as it
            // stands at attach time.
            this.HorizontalScrollBarEnabled = false;
            this.VerticalScrollBarEnabled = TreeView.IsScrollBarVisible;
        }

        /// <summary>
        /// Called when the OnScrollChanged.
        /// </summary>
        protected override void OnScrollChanged(int l, int t, int oldl, int oldt)
        {
            base.OnScrollChanged(l, t, oldl, oldt);
            if (Container != null)
            {
                // Only the new top t is used by the container, which stores it as its
                // ScrollOffset.
                Container.ExtendedScrollView_Scrolled(l, t, oldl, oldt);
            }
        }

        /// <summary>
        /// The child is measured from the parent specs alone. widthUsed, heightUsed and the child's
        /// margins are not subtracted.
        /// </summary>
        protected override void MeasureChildWithMargins(global::Android.Views.View child, int parentWidthMeasureSpec, int widthUsed, int parentHeightMeasureSpec, int heightUsed)
        {
            var widthMode = global::Android.Views.View.MeasureSpec.GetMode(parentWidthMeasureSpec);

            var heightMode = global::Android.Views.View.MeasureSpec.GetMode(parentHeightMeasureSpec);

            var widthSize = new System.Drawing.Size(global::Android.Views.View.MeasureSpec.MakeMeasureSpec(parentWidthMeasureSpec, widthMode), global::Android.Views.View.MeasureSpec.MakeMeasureSpec(parentHeightMeasureSpec, heightMode));

            child.Measure(global::Android.Views.View.ResolveSize(widthSize.Width, parentWidthMeasureSpec), global::Android.Views.View.ResolveSize(widthSize.Height, parentHeightMeasureSpec));

            widthSize = System.Drawing.Size.Empty;
        }

        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            // The post runs after this measure pass, and the tree view is null-checked again
            // inside it before the event is raised.
            if (!this.TreeView.IsLoadedEventFired && this.TreeView.IsViewLoaded)
            {
                Java.Lang.Runnable run = new Java.Lang.Runnable(() =>
                {
                    if (this.TreeView != null)
                    {
                        this.TreeView.RaiseTreeViewLoadedEvent();
                    }
                });
                mainHandler.Post(run);
            }

            base.OnMeasure(widthMeasureSpec, heightMeasureSpec);
        }

        protected override void Dispose(bool disposing)        
        {
            // Returns early when called from a finalizer. The scroller reference is only cleared,
            // because the base ScrollView owns that object.
            if (disposing == false)
                return;

            this.scroller = null;

            if (mainHandler != null)
            {
                mainHandler.Dispose();
                mainHandler = null;
            }

            GC.SuppressFinalize(this);
            base.Dispose(disposing);
        }

        /// <summary>
        /// Walks up the Java class chain from the runtime class to android.widget.ScrollView and
        /// reads its private mScroller field. Scroller is then the instance the base class
        /// animates. The caught Java exceptions are printed and leave Scroller null, which turns
        /// ComputeScroll into a no-op.
        /// </summary>
        private void GetScroller()
        {
            try
            {
                var superClass = this.Class;
                do
                {
                    superClass = superClass.Superclass;
                }
                while (!superClass.Name.Equals("android.widget.ScrollView"));
                var superClassScroller = superClass.GetDeclaredField("mScroller");
                superClassScroller.Accessible = true;
                this.Scroller = (global::Android.Widget.OverScroller)superClassScroller.Get(this);
            }
            catch (Java.Lang.NoSuchFieldException e)
            {
                e.PrintStackTrace();
            }
            catch (Java.Lang.IllegalArgumentException e)
            {
                e.PrintStackTrace();
            }
            catch (Java.Lang.IllegalAccessException e)
            {
                e.PrintStackTrace();
            }
        }
    }
}
