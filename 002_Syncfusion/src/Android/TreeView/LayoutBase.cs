using System;
using System.Collections.Specialized;
using System.Drawing;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using Syncfusion.GridCommon.ScrollAxis;
using Syncfusion.TreeView.Engine;
using Syncfusion.XForms.TreeView;

namespace Syncfusion.Android.TreeView
{
    /// <summary>
    /// Represents the layout for tree view.
    /// </summary>
    [global::Android.Runtime.PreserveAttribute(AllMembers = true)]
    internal abstract class LayoutBase
    {
        #region Fields

        /// <summary>
        /// -1 means no scroll is pending; ValidateAndScroll clears it back to -1 once the row is in
        /// view.
        /// </summary>
        internal int ScrollIndex = -1;
        internal ScrollToPosition ScrollToPosition;
        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the <see cref="TreeView"/> property.
        /// </summary>
        internal SfTreeView TreeView { get; set; }
        
		/// <summary>
        /// Gets or sets the <see cref="NodeInAnimation"/> property.
        /// </summary>
        internal TreeViewNode NodeInAnimation { get; set; }

        #endregion
                
        #region Public Methods

        #region Abstract Methods

        /// <summary>
        /// Processes the collection in TreeView.CollectionChanged handler
        /// </summary>
        /// <param name="action">The notify collection action.</param>
        /// <param name="index">The index where the collection changed.</param>
        /// <param name="count">The affected item count.</param>
        internal abstract void ProcessCollectionChanged(NotifyCollectionChangedAction action, int index, int count);                
        
        /// <summary>
        /// Updates the item size.
        /// </summary>
        /// <param name="itemInfo">The itemInfo with native image source.</param>
        internal abstract void UpdateTreeViewItemSize(TreeViewItemInfoBase itemInfo);
       
        /// <summary>
        /// Ensures the items.
        /// </summary>
        /// <param name="visibleLines">Collection of visible lines.</param>
        internal abstract void EnsureItems(VisibleLinesCollection visibleLines);
              
        /// <summary>
        /// Arranges the items.
        /// </summary>
        /// <param name="size">Current size of the view.</param>
        internal abstract void ArrangeItems(Size size);
             
        /// <summary>
        /// Add the child items to content view.
        /// </summary>
        internal abstract void AddChildren();
        
        /// <summary>
        /// Represents the method to invoke when the RowCount of the TreeView needs to be updated.
        /// </summary>
        internal abstract void UpdateRowCount(); 
               
        /// <summary>
        /// This Invokes the Refresh call for the TreeViewItems to update collection
        /// like visible lines based on the RowRange count.
        /// </summary>
        /// <param name="itemIndex">Itemindex</param>
        internal abstract void RefreshTreeViewItems(int itemIndex = -1);
       
        /// <summary>
        /// Get the TreeItem info for the given index
        /// </summary>
        /// <param name="itemData">Items data</param>
        /// <returns>returns TreeviewItem information.</returns>
        internal abstract TreeViewItemInfoBase GetItemInfo(Object itemData);
        
        /// <summary>
        /// Get the TreeItem Index for the given index
        /// </summary>
        /// <param name="rowIndex">RowIndex of the particular row</param>
        /// <param name="childcount">To handle childCount in unbound mode</param>
        /// <returns>Returns indent level</returns>
        internal abstract int GetItemIndex(int rowIndex, out int childcount);

        /// <summary>
        /// Get the TreeItemInfo for the particular item and updates its view
        /// </summary>
        /// <param name="itemData">Node whose item info is to be updated</param>
        /// <param name="itemInfo">itemInfo for that item</param>
        internal abstract void RefreshTreeViewItem(object itemData, TreeViewItemInfoBase itemInfo = null);

        /// <summary>
        /// Resets all the TreeViewItems created and reloads the TreeViewItems needed for current visible area.
        /// </summary>
        internal abstract void ResetTreeViewItems();

        /// <summary>
        /// Resets the particular type of TreeViewItems.
        /// </summary>
        /// <param name="type">ItemType to reset.</param>
        /// <param name="needToReload">To update size for measure.</param>
        internal abstract void ResetTreeViewItems(ItemType type, bool needToReload = false);
        
        /// <summary>
        /// Resets all the created Expand collapse item.
        /// </summary>
        internal abstract void ResetExpanderViewItems();

        /// <summary>
        /// Resets all the created content view item.        
        /// </summary>
        internal abstract void ResetContentViewItems();

        internal abstract void UnLoadTreeViewItems();

        internal abstract void UpdateSelectedItems();

        internal abstract void UpdateEffectsView();

        #endregion

        /// <summary>
        /// Line indexes map to visible lines of the container's row scroll axis.
        /// </summary>
        internal VisibleLineInfo GetVisibleLineInfo(int index)
        {
            return this.TreeView.TreeNodeContainer.ScrollRows.GetVisibleLineAtLineIndex(index);
        }

        internal VisibleLinesCollection GetVisibleLines()
        {
            return this.TreeView.TreeNodeContainer.ScrollRows.GetVisibleLines(false);
        }

        /// <summary>
        /// Creates the treeview item.
        /// </summary>
        /// <param name="itemIndex">The item index.</param>
        /// <param name="itemType">The item type.</param>
        /// <param name="itemData">The item data.</param>
        /// <returns>Returns the <see cref="TreeViewItemInfo" /></returns>
        internal TreeViewItemInfo CreateTreeViewItem(int itemIndex, ItemType itemType, TreeViewNode itemData)
        {
            return this.TreeView.ItemGenerator.CreateNodeItem(itemIndex, itemData);
        }

        internal void UpdateTreeViewItem(TreeViewItemInfoBase iteminfo, int itemIndex, ItemType itemType, TreeViewNode itemData)
        {
            this.TreeView.ItemGenerator.UpdateNodeItem(iteminfo, itemIndex, itemData);
        }
               
        /// <summary>
        /// Returns false when querying is disabled; the height is replaced only if a handler marks
        /// the event handled, otherwise the default stays.
        /// </summary>
        internal bool QueryNodeSize(int itemIndex, ref double itemHeight, TreeViewItemInfo itemInfo)
        {
            if (!this.TreeView.CanQueryNodeSize())
                return false;

            var e = new QueryNodeSizeEventArgs()
            {
                Node = itemInfo.Node,
                Height = itemHeight,
                TreeNodeInfo = itemInfo
            };
            this.TreeView.RaiseQueryNodeSize(e);
            if (e.Handled)
                itemHeight = e.Height;

            return true;
        }

        /// <summary>
        /// Called after layout; keeps bringing the pending row into view until it is fully visible.
        /// </summary>
        internal void ValidateAndScroll()
        {
            if (this.TreeView == null || this.ScrollIndex == -1)
                return;

            VisibleLineInfo item = null;
                item = this.TreeView.TreeNodeContainer.ScrollRows.LastBodyVisibleLine;

            var containerView = this.TreeView.TreeNodeContainer;
            VisibleLinesCollection visibleLines = containerView.ScrollRows.GetVisibleLines(false);
            
            // Skip if size is 0 or null;
            if(visibleLines.Count == 0)
                return;

            int startLineIndex = visibleLines[visibleLines.FirstBodyVisibleIndex].LineIndex;
            int endLineIndex = visibleLines[visibleLines.LastBodyVisibleIndex].LineIndex;

            // Scrolls again if the row is above the viewport, below it (unless the last line is
            // already the final row), or is the last visible line but clipped; otherwise the
            // request is done.
            if ((this.ScrollIndex < startLineIndex) ||
                ((this.ScrollIndex > endLineIndex && endLineIndex != containerView.RowCount - 1) ||
                 (item != null && item.LineIndex == this.ScrollIndex && (int)item.ClippedCornerExtent > 0)))
                this.TreeView.BringIntoView(this.ScrollIndex, this.ScrollToPosition, true);
            else
                this.ScrollIndex = -1;

        }

        internal virtual void Dispose()
        {
            this.TreeView = null;
        }
        #endregion

    }
}
