using System;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Views;
namespace Syncfusion.Android.TreeView
{
    /// <summary>
    /// Represents the Contentview class.
    /// </summary>
    [global::Android.Runtime.PreserveAttribute(AllMembers = true)]
    public class ContentView : ViewGroup, GestureDetector.IOnGestureListener
    {
        #region Private Field

        /// <summary>
        /// Recognises tap, long press and fling from the raw touch stream fed in OnTouchEvent.
        /// </summary>
        private GestureDetector gestureDetector;

        /// <summary>
        /// Set after the first long-press callback and reset on each new down event, so one press
        /// raises at most one long-touch interaction.
        /// </summary>
        private bool longClickStarted = false;

        ////For checking the treeview is already pressed to avoid the single tap and long press.
        private long previousClickTime = 0L;

        /// <summary>
        /// Raw screen coordinates of the last down event, in pixels; used both for move filtering
        /// and for hit-testing the expander.
        /// </summary>
        private float downX;
        
        private float downY;
        
        /// <summary>
        /// Pixels per density-independent unit; divides pixel values so thresholds and hit tests
        /// work in dp.
        /// </summary>
        private float density;
        #endregion
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="ContentView"/> class.
        /// </summary>
        /// <param name="context">The app specific resource.</param>
        public ContentView(Context context) : base(context)
        {
            // This view is the listener, so the gesture callbacks below receive the detected
            // gestures.
            gestureDetector = new GestureDetector(context, this);

            density = this.Resources.DisplayMetrics.Density;

            // The border layout background is a LayerDrawable whose BorderView layer is recoloured
            // to show selection.
            this.SetBackgroundResource(XForms.Android.TreeView.Resource.Layout.borderlayout);
        }

        #endregion

        #region Internal Properties

        /// <summary>
        /// Gets or sets the treeview item info of content view.        
        /// </summary>
        internal TreeViewItemInfoBase TreeViewItemInfo { get; set; }        
        #endregion

        #region Interface Implementation

        /// <summary>
        /// Notified when a tap occurs with the <see cref="MotionEvent.ActionDown"/>.
        /// </summary>
        /// <param name="e">The current motion event.</param>
        /// <returns>The value that represents the state down on gesture. if true,then the gesture is in pressed state.
        /// if false,the gesture is in normal state.</returns>
        public bool OnDown(MotionEvent e)
        {
            // Returning true from OnDown is required for the detector to go on to report taps and
            // long presses.
            return true;
        }

        /// <summary> 
        /// notified when tree view is swiped. 
        /// </summary>
        /// <param name="e1">The first down motion event that started the fling.</param>
        /// <param name="e2">The move motion event that triggered the current onFling.</param>
        /// <param name="velocityX">The velocity of this fling measured in px per sec along the x-axis.</param>
        /// <param name="velocityY">The velocity of this fling measured in px per sec along the y-axis</param>
        /// <returns>Returns True if the event is consumed else false.</returns>
        public bool OnFling(MotionEvent e1, MotionEvent e2, float velocityX, float velocityY)
        {
            return true;
        }

        /// <summary> 
        /// Notified when long press tree view item. 
        /// </summary> 
        /// <param name="e">The initial on down motion event this started the longpress.</param> 
        public void OnLongPress(MotionEvent e)
        {
            ProcessTreeViewTouchEvents(true);
            longClickStarted = true;
        }

        /// <summary> 
        /// Notified when scroll in treeview. 
        /// </summary>
        /// <param name="e1">The first down motion event that started the scrolling.</param>
        /// <param name="e2">he move motion event that triggered the current onScroll.</param> 
        /// <param name="distanceX">The distance along the X axis that has been scrolled since the last call of onscroll.</param>
        /// <param name="distanceY">The distance along the Y axis that has been scrolled since the last call of onscroll.</param>
        /// <returns>Returns the true if the <see cref="MotionEvent"/> is consumed; otherwise the false.</returns>
        public bool OnScroll(MotionEvent e1, MotionEvent e2, float distanceX, float distanceY)
        {
            return true;
        }

        /// <summary> 
        /// Notified when the user has performed a down motion event and not performed a move or up yet. 
        /// </summary>
        /// <param name="e">The down motion event.</param>
        public void OnShowPress(MotionEvent e)
        {

        }

        /// <summary>
        /// Notified when a tap occurs with the up MotionEvent. 
        /// </summary>
        /// <param name="e"> The up motion event that completed the first tap.</param>
        /// <returns>The value that indicates whether event is processed or not.</returns>
        public bool OnSingleTapUp(MotionEvent e)
        {
            ProcessTreeViewTouchEvents(false);
            return true;
        }

        #endregion

        #region Abstraction Methods

        /// <summary>
        /// Occurs when touched time invoked.
        /// </summary>
        /// <param name="e">The ACTION_DOWN,ACTION_MOVE, and ACTION_UP motion event.</param>
        /// <returns>The value that indicates whether event is processed or not.</returns>
        public override bool OnTouchEvent(MotionEvent e)
        {
            //// Need to calculate the distance between first touch point and current point.
            //// If the distance between the ACTION_DOWN and ACTION_MOVE is not greater than 10 then skip the gesture detection.
            //// This because OnTouchEvent will calls a few times during a single tap.
            float fromX = Math.Abs((downX - e.RawX) / density);
            // Example: at density 2.0, a 30-pixel move gives 15 dp, which exceeds the 10 dp
            // threshold and reaches the detector.
            float fromY = Math.Abs((downY - e.RawY) / density);
            bool isDown = fromX > 10f || fromY > 10f;
            // Small moves are withheld from the detector so finger jitter does not cancel a tap or
            // long press; down and up events always pass.
            if (e.Action != MotionEventActions.Move || isDown)
            {
                this.gestureDetector.OnTouchEvent(e);

            }

            if (e.Action == MotionEventActions.Down)
            {
                // Compared against the previous down position before this update, so the distance
                // on a down event itself is not meaningful.
                this.longClickStarted = false;
            }

            if (e.Action == MotionEventActions.Down)
            {
                this.downX = e.RawX;
                this.downY = e.RawY;
            }

            // Always consumes the event so the rest of the gesture keeps arriving here.
            return true;
        }
		
        /// <summary>
        /// Occurs when on measure used to measure the y axis view.
        /// </summary>
        /// <param name="widthMeasureSpec">The width measure spec.</param>
        /// <param name="heightMeasureSpec">The height measure spec.</param>
        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            int count = this.ChildCount;
            for (int i = 0; i < count; i++)
            {
                View child = GetChildAt(i);

                // The measure specs are passed through as raw integers for minimum size and
                // measurement, without MeasureSpec decoding.
                child.SetMinimumHeight(heightMeasureSpec);
                child.SetMinimumWidth(widthMeasureSpec);


                child.Measure(widthMeasureSpec, heightMeasureSpec);
            }

            base.OnMeasure(widthMeasureSpec, heightMeasureSpec);
        }
        
        /// <summary>
        /// Occurs when the layout is changed to reposition the children.
        /// </summary>
        /// <param name="changed">The change indicator.</param>
        /// <param name="left">The left position row.</param>
        /// <param name="top">The top position row.</param>
        /// <param name="right">The right position row</param>
        /// <param name="bottom">the bottom position row.</param>
        protected override void OnLayout(bool changed, int left, int top, int right, int bottom)
        {
            int count = this.ChildCount;
            int startpoint = 0;

            for (int i = 0; i < count; i++)
            {
                // Each child is laid out from startpoint to the same right edge; the first child
                // fills the row and later children start further right by the row's right value.
                this.GetChildAt(i).Layout(startpoint, 0, right, bottom);
                startpoint = startpoint + (right);
            }
        }

        /// <summary>
        /// Disposes the unmanage resource
        /// </summary>
        /// <param name="disposing">The value that indicates whether disposing the unmanaged resource or not.</param>
        protected override void Dispose(bool disposing)
        {
            // Only explicit disposal releases the detector; finalizer-driven calls leave managed
            // objects alone.
            if (!disposing)
                return;

            if (this.gestureDetector != null)
            {
                this.gestureDetector.Dispose();
                this.gestureDetector = null;
            }

            this.TreeViewItemInfo = null;

            base.Dispose(disposing);
        }
        #endregion

        #region Handling Touch Events

        /// <summary>
        /// Hit-tests the last down point against the expander and forwards tap, double tap or long
        /// press to the selection controller.
        /// </summary>
        private void ProcessTreeViewTouchEvents(bool isLongpressed)
        {
            if (this.TreeViewItemInfo == null)
                return;

            SfTreeView treeView = this.TreeViewItemInfo.TreeView;
            // Holds the expander view itself despite the name; its screen position anchors the hit
            // test.
            var viewHolder = this.TreeViewItemInfo.TreeNodeView.ExpanderView;

            bool isRTL = treeView.LayoutDirection == LayoutDirection.Rtl;            

            var expanderPosition = treeView.ExpanderPosition;
            // In right-to-left layout the expander side is mirrored, matching the layout performed
            // in TreeNodeView.
            if (isRTL)
            {
                expanderPosition = expanderPosition == XForms.TreeView.ExpanderPosition.Left ? XForms.TreeView.ExpanderPosition.Right :
                    XForms.TreeView.ExpanderPosition.Left;
            }                      

            int[] location = new int[2];
            viewHolder.GetLocationOnScreen(location);            
            // The reference edge is the expander's left edge on the left side and its right edge
            // otherwise, in dp. Example: expander at 100 px, density 2, width 32 gives 50 dp left
            // or 82 dp right.
            var currentExpanderPosition = expanderPosition == XForms.TreeView.ExpanderPosition.Left ? location[0] / density :
                location[0] / density + treeView.ExpanderWidth;
            Point point = new Point();
            point.X = (int)(downX / density);
            point.Y = (int)(downY / density);        
                        
            bool isInExpanderBound = false;
            if (expanderPosition == XForms.TreeView.ExpanderPosition.Left)
            {
                // Without full-row selection, taps on the indent area before the expander are
                // ignored.
                if (!treeView.FullRowSelect && point.X < currentExpanderPosition)
                   return;

                double expanderRight = currentExpanderPosition + treeView.ExpanderWidth;
                isInExpanderBound = point.X >= currentExpanderPosition && point.X <= expanderRight;
            }
            else
            {
                if (!treeView.FullRowSelect && point.X > currentExpanderPosition)
                    return;

                double expanderLeft = currentExpanderPosition - treeView.ExpanderWidth;
                isInExpanderBound = point.X <= currentExpanderPosition && point.X >= expanderLeft;
            }

            if (isInExpanderBound)
            { 
                // Taps on the expander are ignored while its animation runs or when it is hidden.
                if (this.TreeViewItemInfo.Node.ShowExpanderAnimation || viewHolder.Visibility != ViewStates.Visible)
                    return;
            }


            if (!isLongpressed)
            {
                long currentTime = Java.Lang.JavaSystem.CurrentTimeMillis();
                                                                                                  
                // A tap more than 250 ms after the previous one counts as a single touch and
                // restarts the timing window; a quicker one is a double touch.
                if (previousClickTime == 0L || (currentTime - previousClickTime) > 250L)              
                {                                                                                    
                    previousClickTime = currentTime;                                                   
                // Always true here because previousClickTime was just set to the current time.
                if (previousClickTime != 0L)
                    {
                        treeView.SelectionController.HandleTouchInteraction(XForms.TreeView.TouchGesture.Tap, this.TreeViewItemInfo, point, isInExpanderBound);                        
                        return;
                    }
                }
                else
                {                                                                                                                              
                    // The double touch does not reset previousClickTime, so a third quick tap is
                    // also reported as a double touch.
                    treeView.SelectionController.HandleTouchInteraction(XForms.TreeView.TouchGesture.DoubleTap, this.TreeViewItemInfo, point, isInExpanderBound);                    
                    return;
                }
            }
            else if (isLongpressed && this.longClickStarted == false)
            {                
                // Long touches never act on the expander; the expander-bound flag is passed as
                // false.
                treeView.SelectionController.HandleTouchInteraction(XForms.TreeView.TouchGesture.Holding, this.TreeViewItemInfo, point, false);                
            }
        }
        #endregion

    }
}
