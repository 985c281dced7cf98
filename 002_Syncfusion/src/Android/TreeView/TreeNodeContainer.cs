/*
 * TreeNodeContainer is the child of ExtendedScrollView that measures and arranges the visible tree
 * view items. Each measure pass updates the row count and scroll axis through the base class,
 * refreshes items when the width changes, realizes the visible lines and sets its measured height
 * from the total row extent. Each child is then measured at its line's size. Layout hands the
 * arranged size to the layout manager, and scroll changes arrive through
 * ExtendedScrollView_Scrolled.
 */
using Android.Content;
using Android.Graphics;
using Android.Views;
using System.Drawing;
using Android.Runtime;
using Syncfusion.GridCommon.ScrollAxis;
using Syncfusion.Android.TreeView.Control.Helpers;

namespace Syncfusion.Android.TreeView
{
    [Preserve(AllMembers = true)]
    internal class TreeNodeContainer : TreeNodesContainerBase
    {
        /// <summary>
        /// Guards the re-layout branch of OnMeasureTreeNodeContainer so that the layout it requests
        /// is entered once per pass.
        /// </summary>
        private bool needtoRefresh = false;
        /// <summary>
        /// Width argument of the previous measure, used to detect width changes.
        /// </summary>
        private double previousSize;
        /// <summary>
        /// Scroll view height recorded at the end of the last measure that took the normal path. It
        /// is 0 until then.
        /// </summary>
        private double previousScrollviewSize = 0;

        public TreeNodeContainer(Context context)
           : base(context)
        {
            this.SetBackgroundColor(global::Android.Graphics.Color.Transparent);

        }

        internal void ExtendedScrollView_Scrolled(int l, int t, int oldl, int oldt)
        {
            // Setting ScrollOffset requests a layout only when the value differs, and that layout
            // re-realizes the visible items.
            this.ScrollOffset = t;
        }

        protected override void OnMeasure(int width, int height)
        {
            OnMeasureTreeNodeContainer(width, height);
            for (int i = 0; i < this.ChildCount; i++)
            {
                var child = this.GetChildAt(i);
                var item = child as TreeViewItem;
                // A child with no visible line info at its index is not measured in this pass.
                var info = TreeViewLayoutManager.GetVisibleLineInfo(item.TreeViewItemInfo.ItemIndex);
                if (info != null)
                {
                    // The width argument is already in pixels; its size is passed to the child measure.
                    int itemWidth = global::Android.Views.View.MeasureSpec.GetSize(width);
                    int itemHeight = (int)info.Size;
                    child.SetMinimumHeight(itemHeight);
                    child.SetMinimumWidth(itemWidth);
                    child.Measure(itemWidth, itemHeight);
                }
            }
        }

        protected override void OnLayout(bool changed, int left, int top, int right, int bottom)
        {
            // Width and height come from the container's own edges.
            System.Drawing.Size sizeToArrange = new System.Drawing.Size(right - left, bottom - top);
            this.ArrangeItems(sizeToArrange);
        }

        private void OnMeasureTreeNodeContainer(double width, double height)
        {
            // The row count must be current before TotalExtent is read below.
            TreeViewLayoutManager.UpdateRowCount();            
            System.Drawing.Size totalSize = new System.Drawing.Size(this.ScrollOwner.Width, (int)this.TotalExtent);
            System.Drawing.Size availableSize = new System.Drawing.Size(global::Android.Views.View.MeasureSpec.GetSize((int)width), global::Android.Views.View.MeasureSpec.GetSize((int)height));
            int extentHeight = this.ScrollOwner.Height;
            UpdateAxis(availableSize);
            // Scrolls back to the top when the scroll view used to be taller than both its current
            // height and the whole content. For example, a previous height of 800 with a current
            // height of 600 and content of 500 resets ScrollOffset to 0.
            if (!needtoRefresh && this.previousScrollviewSize > 0 && this.previousScrollviewSize > extentHeight && previousScrollviewSize > totalSize.Height)
            {
                this.ScrollOffset = 0;
            }

            // A width change rebuilds the items and restores selection before the visible items
            // are ensured.
            if (previousSize != width)
            {
                TreeViewLayoutManager.RefreshTreeViewItems();
                TreeViewLayoutManager.UpdateSelectedItems();
            }

            EnsureItems();
            previousSize = width;
            // When the height argument differs from the content extent, layout is requested on the
            // scroll view. The measured height is then at least the tree view's height, so short
            // content still fills the view.
            if (height > 0 && width > 0 && !needtoRefresh && height != TotalExtent)
            {
                needtoRefresh = true;
                ScrollOwner.InvalidateForceLayout();
                if (this.Height != TotalExtent)
                {
                    this.ScrollOwner.InvalidateForceLayout();
                }

                this.SetMeasuredDimension((int)width, this.TotalExtent < TreeViewLayoutManager.TreeView.Height ? TreeViewLayoutManager.TreeView.Height : (int)(this.ScrollRows as PixelScrollAxis).TotalExtent);
                needtoRefresh = false;
                availableSize = System.Drawing.Size.Empty;
                return;
            }

            // Only this path records the scroll view height, and the measured height here is
            // exactly the content extent.
            this.previousScrollviewSize = this.ScrollOwner.Height;
            this.SetMeasuredDimension((int)width, (int)(this.ScrollRows as PixelScrollAxis).TotalExtent);
            availableSize = System.Drawing.Size.Empty;
        }
    }
}
