using System.Drawing;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace Syncfusion.Android.TreeView
{
    /// <summary>
    /// Represents the treeview itemview class.
    /// </summary>
    [global::Android.Runtime.PreserveAttribute(AllMembers = true)]
    public class TreeViewItem : ContentView
    {
        #region Private member
        /// <summary>
        /// Starts as an empty rectangle, so the first non-empty assignment always differs and
        /// triggers clipping.
        /// </summary>
        private Rectangle clip = Rectangle.Empty;
        #endregion
        
        #region Constructor
        
        /// <summary>
        /// Initializes a new instance of the <see cref="TreeViewItem"/>class. 
        /// </summary>
        /// <param name="context">Provides access to app specific resources and classes.</param>
        public TreeViewItem(Context context) : base(context)
        {
            // Children are clipped to this row's bounds, so content or ripple views larger than
            // the row do not draw over neighbouring rows.
            SetClipChildren(true);
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets the <see cref="Clip"/> property.        
        /// </summary>
        public Rectangle Clip
        {
            get { return clip; }
            internal set
            {
                // Re-clipping runs only when the rectangle actually changes; assigning the same
                // value is a no-op.
                if (value != clip)
                {
                    clip = value;
                    ClipTreeViewItem();
                }
            }
        }
        #endregion

        #region Internal Methods
        /// <summary>
        /// Clips the treeview item.
        /// </summary>
        internal void ClipTreeViewItem()
        {
        }

        /// <summary>
        /// Adds the child into the treeview item.
        /// </summary>
        /// <param name="child">The child view.</param>
        /// <param name="index">The index.</param>
        internal void AddChild(global::Android.Views.View child, int index = 0)
        {
            // Children go in at index 0 by default, so a later default add is placed before
            // earlier ones; the effects view passes index 1 explicitly to sit after the node view.
            Control.Helpers.TreeViewHelper.AddChildInView(this, child, true, index);
        }
        #endregion

        #region Abstraction Methods
        /// <summary>
        /// Disposes the unmanaged resources.
        /// </summary>
        ///<param name="disposing">The value that indicates whether disposing the unmanaged resource or not.</param>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        /// <summary>
        /// Occurs when the layout invalidated.
        /// </summary>
        /// <param name="changed">The value that indicates whether the boundaries change or not.</param>
        /// <param name="left">The offset value when the contents is scrolled left.</param>
        /// <param name="top">The offset value when the contents is scrolled top.</param>
        /// <param name="right">The right boundary of the child deleted in container.</param>
        /// <param name="bottom">The bottom boundary of the child to deleted in container.</param>
        protected override void OnLayout(bool changed, int left, int top, int right, int bottom)
        {
            // Layout is delegated to the adapter instead of the base stacking logic;
            // TreeViewItemInfo must be assigned before the first layout pass or this throws.
            TreeViewItemInfo.TreeView.Adapter.LayoutTreeViewItem(this);
        }
        #endregion
    }
}
