/*
 * Lays out a flat list of tree rows, one row per entry of the root node collection, by reusing a
 * pool of row item infos. The scroll layer calls EnsureItems, which walks the rows from the first
 * visible line down to the bottom of the render area. For each row it keeps a matching clean item,
 * recycles a free item of the same shape, or creates a new one, and records each row's height in
 * the shared row-height collection. ArrangeItems then positions every visible item at its line
 * origin plus the scroll offset and starts any pending expand/collapse animation, and AddChildren
 * attaches the ensured elements to the container. The IsDirty, IsEnsured and ItemIndex flags on
 * each item carry state between these passes, and the Refresh/Reset methods and collection-change
 * handling only set those flags for the next pass to act on.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Drawing;
using Android.Graphics;
using Android.Runtime;
using Syncfusion.GridCommon.ScrollAxis;
using Syncfusion.Android.TreeView.Control.Helpers;
using Syncfusion.TreeView.Engine;
using Android.OS;
using Android.Views;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Widget;
using Android.Views.Animations;
using Syncfusion.XForms.TreeView;
using Xamarin.Forms;
using static Android.Graphics.PorterDuff;

namespace Syncfusion.Android.TreeView
{
    /// <summary>
    /// Implements the TreeView layout.
    /// </summary>
    [Preserve(AllMembers = true)]
    internal class LinearLayout : LayoutBase
    {  
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="LinearLayout"/> class.
        /// </summary>
        public LinearLayout()
        {
            // Pool of realized row item infos; entries stay in the list after they scroll out and
            // are recycled by later EnsureItems passes until UnLoadTreeViewItems disposes and
            // clears them.
            items = new List<TreeViewItemInfo>();
        }

        #endregion

        #region Properties
        /// <summary>
        /// Gets the items. 
        /// </summary>
        /// <value>The items.</value>
        List<TreeViewItemInfo> items { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Arranges the items.
        /// </summary>
        /// <param name="size">The size of the items.</param>
        internal override void ArrangeItems(System.Drawing.Size size)
        {
            var rowheight = 0d;
            var itemWidth = 0d;
            var top = 0d;
            var left = 0d;

            // Row of the node currently expanding or collapsing; that row itself is not animated,
            // only the rows around it.
            int animatingItemIndex = this.TreeView.View.RootNode.IndexOf(NodeInAnimation);

            for (int i = 0; i < items.Count; i++)
            {
                var iteminfo = items[i];

                // CheckItemVisibility is true for hidden items, so only visible items are
                // positioned here; hidden items are skipped.
                if (!TreeViewHelper.CheckItemVisibility(iteminfo.Element))
                {
                    // No visible line for this row means it scrolled out of view since the last
                    // ensure pass, so the element is hidden and marked dirty to force a rebind
                    // when it is reused.
                    var item = this.GetVisibleLineInfo(iteminfo.ItemIndex);
                    if (item == null)
                    {
                        TreeViewHelper.SetItemVisibility(iteminfo.Element, false);
                        iteminfo.IsDirty = true;
                        continue;
                    }
                    top = item.Origin;

                    if (this.TreeView.TreeNodeContainer.ScrollOwner != null)
                    {
                        // Line origins are relative to the scroll position, so the container's
                        // scroll offset, truncated to whole pixels, is added back to get the
                        // element's top.
                        top += (int)this.TreeView.TreeNodeContainer.ScrollOffset;
                    }

                    // Every row spans the full width; left stays 0 because indentation is applied
                    // inside the item by the adapter's layout methods.
                    itemWidth = size.Width;
                    rowheight = item.Size;
                    TreeViewHelper.LayoutItem(iteminfo.Element, left, top, itemWidth, rowheight);
                    if (this.TreeView.IsAnimationEnabled && iteminfo.AnimationType != AnimationType.None)
                    {
                        // Clearing the type here means the animating node's own row gets no
                        // animation, while rows below it or its new children still do.
                        if (iteminfo.ItemIndex == animatingItemIndex)
                        {
                            iteminfo.AnimationType = AnimationType.None;
                        }

                        if (iteminfo.AnimationType != AnimationType.None)
                        {
                            this.ApplyAnimationOnExpandCollapse(iteminfo);
                        }
                    }
                }
            }

            // Cleared after one pass so each animation plays only once; EnsureItems resets item
            // animation types again only while this is null.
            this.NodeInAnimation = null;
        }

        /// <summary>
        /// Ensures the items.
        /// </summary>
        /// <param name="visibleLines">The visible lines.</param>
        internal override void EnsureItems(VisibleLinesCollection visibleLines)
        {
            // An empty visible-line collection means nothing is in view, so no items are realized
            // or hidden.
            if (visibleLines.Count <= 0)
                return;
            // First and last visible row indexes; the last one bounds which items
            // RecycleTreeViewItem may take as free.
            var lineindex = visibleLines[visibleLines.FirstBodyVisibleIndex].LineIndex;
            var endlineindex = visibleLines[visibleLines.LastBodyVisibleIndex].LineIndex;
            for (int i = 0; i < items.Count; i++)
            {
                var iteminfo = items[i];
                // Animation types set for a pending expand/collapse survive until ArrangeItems
                // consumes them; without a pending node they are cleared.
                if (this.NodeInAnimation == null)
                    iteminfo.AnimationType = AnimationType.None;
                // Every item starts unensured; items not claimed for a visible row in the loop
                // below are hidden at the end.
                iteminfo.IsEnsured = false;
            }
            var origin = visibleLines.GetVisibleLineAtLineIndex(lineindex).Origin;

            // Rows are realized until their accumulated origin reaches the render height; on the
            // very first pass one extra item height in pixels is added (e.g. ItemHeight 40 at
            // Density 2.5 adds 100 px), so one additional row is realized.
            double bottom =
                this.TreeView.TreeNodeContainer.ScrollRows.RenderSize + ((items.Count == 0) ? this.TreeView.ItemHeight * this.TreeView.Density : 0);
            double leftPosition = 0;

            // Row heights are set one by one in the loop; updates are suspended until all are
            // written and resumed before the scrollbar is refreshed.
            this.TreeView.TreeNodeContainer.RowHeights.SuspendUpdates();

      
            for (int i = lineindex; origin < bottom && i <= this.TreeView.TreeNodeContainer.RowCount - 1; i++)
            {
                // This layout only uses ItemType.Unknown, so matching, recycling and the default
                // row height all work with that type.
                ItemType type = ItemType.Unknown;
                TreeViewNode treeViewNode = null;
                bool showExpanderAnimation = false;
                int childCount = 0;
                bool hasChildNodes = false;
                bool hasChildExpanded = false;
                int level = 0;
                // GetItemIndex maps rows one-to-one onto root node indexes here, so childCount is
                // always 1 and not needed.
                int itemindex = this.GetItemIndex(i, out childCount);
                TopLevelNode topLevelNode = this.TreeView.View.RootNode;
                if (topLevelNode.Count > itemindex)
                {
                    treeViewNode = topLevelNode[itemindex];
                    hasChildNodes = treeViewNode.HasChildNodes;
                    level =  treeViewNode.Level;
                    showExpanderAnimation = treeViewNode.ShowExpanderAnimation;
                }
                else
                {
                    // A row index past the root node count means RowCount and RootNode.Count
                    // disagree; UpdateRowCount is what keeps them equal.
                    throw new InvalidOperationException("Something happened wrongly, look into the code");
                }

                TreeViewItemInfo iteminfo = null;
                for (int j = 0; j < items.Count; j++)
                {
                    var item = items[j];

                    // A match also needs the same child-node and expander-animation flags, because
                    // those decide whether the expander is a glyph or a progress bar; an item
                    // bound to the same node but at another row is reused but marked dirty so it
                    // is rebound to the new row.
                    if (item.Node == treeViewNode && item.ItemType == type && item.Node.HasChildNodes == hasChildNodes && item.Node.ShowExpanderAnimation == showExpanderAnimation)
                    {
                        if (item.ItemIndex != i)
                            item.IsDirty = true;
                        iteminfo = item;
                        break;
                    }
                }

                if (iteminfo != null && !iteminfo.IsDirty)
                {
                    // A clean match keeps its view and only advances origin by the height already
                    // stored for this row.
                    origin += this.TreeView.TreeNodeContainer.RowHeights[i];
                    // Invariant: anyone setting NeedToReloadNodeView must also set IsDirty,
                    // otherwise this shortcut would skip the reload.
                    if (iteminfo.NeedToReloadNodeView)
                        throw new InvalidOperationException("Set IsDirty as true when setting NeedToReload as true");
                    iteminfo.IsEnsured = true;
                    continue;
                }

                if (iteminfo == null)
                    iteminfo = this.RecycleTreeViewItem(i, endlineindex, type, hasChildNodes, level);

                if (iteminfo != null)
                    this.UpdateTreeViewItem(iteminfo, i, type, treeViewNode);
                else
                {
                    // Neither a match nor a recyclable item exists, so a new item is created and
                    // added to the pool.
                    iteminfo = this.CreateTreeViewItem(i, type, treeViewNode);
                    items.Add(iteminfo);
                }

                // Queries and stores this row's height and advances origin by it; for Unknown
                // items the starting value is ItemHeight × Density before QueryNodeSize may change
                // it.
                origin += this.SetRowHeight(iteminfo, leftPosition);
#pragma warning disable CS0252,RS1024 // Possible unintended reference comparison; left hand side needs cast
                // UpdateTreeViewItem and CreateTreeViewItem are expected to mark the item ensured
                // and bind a node; otherwise the pass stops with an exception.
                if (!iteminfo.IsEnsured || ((iteminfo.ItemType == ItemType.Unknown) && (iteminfo.Node == null)))
                    throw new InvalidOperationException("Something went wrong, contact syncfusion support with stack trace");
#pragma warning restore CS0252,RS1024 // Possible unintended reference comparison; left hand side needs cast
            }

            this.TreeView.TreeNodeContainer.RowHeights.ResumeUpdates();
            this.TreeView.TreeNodeContainer.UpdateScrollBar();

            for (int i = 0; i < items.Count; i++)
            {
                var iteminfo = items[i];
                // Items not claimed in this pass are hidden and get ItemIndex -1, so GetItemInfo
                // no longer finds them and RecycleTreeViewItem can reuse them.
                if (!iteminfo.IsEnsured)
                {
                    TreeViewHelper.SetItemVisibility(iteminfo.Element, false);
                    iteminfo.ItemIndex = -1;
                }
            }
            this.ValidateAndScroll();
        }

        /// <summary>
        /// Adds the children.
        /// </summary>
        internal override void AddChildren()
        {
            // Only items realized by the last EnsureItems pass are attached, each inserted at
            // child index 0 of the container.
            if (items == null)
                return;
            for (int i = 0; i < items.Count; i++)
            {
                var item = items[i];
                if (!item.IsEnsured)
                    continue;
                this.TreeView.TreeNodeContainer.AddChild(item.Element, 0);
            }
        }

        /// <summary>
        /// Updates the row count.
        /// </summary>
        internal override void UpdateRowCount()
        {
            // Flat layout: one scroll row per root node entry, which EnsureItems relies on when
            // indexing RootNode by row.
            this.TreeView.TreeNodeContainer.RowCount = this.TreeView.View.RootNode.Count;
        }

        /// <summary>
        /// Gets the row which is realized.
        /// </summary>
        /// <param name="itemdata">The index of the row.</param>
        /// <returns>Item info class</returns>
        internal override TreeViewItemInfoBase GetItemInfo(object itemdata)
        {
            // The node lookup runs on every iteration; only items with a row index of 0 or more
            // count, so hidden items with -1 are never returned.
            if (itemdata == null)
                return null;
            for (int i = 0; i < this.items.Count; i++)
            {
                TreeViewItemInfo iteminfo = this.items[i];
                TreeViewNode node = this.TreeView.View.RootNode.GetNode(itemdata);
                if (iteminfo.ItemIndex >= 0 && iteminfo.Node == node)
                {
                    return iteminfo;
                }
            }
            return null;
        }

        /// <summary>
        /// Gets the index of the item.
        /// </summary>
        /// <param name="rowIndex">Index of the row.</param>
        /// <param name="childcount">The count of child nodes in the particular nested level. </param>
        /// <returns>Returns the item index</returns>
        internal override int GetItemIndex(int rowIndex, out int childcount)
        {
            // Rows and item indexes are the same in this flat layout, so each row covers exactly
            // one node.
            childcount = 1;
            return rowIndex;
            }

        /// <summary>
        /// Refreshes the node.
        /// </summary>
        /// <param name="itemData">The item data.</param>
        /// <param name="itemInfo">The item information.</param>
        internal override void RefreshTreeViewItem(object itemData, TreeViewItemInfoBase itemInfo = null)
        {
            if (itemInfo == null)
            {
                // itemData may be a node already or a data object that GetNode resolves to its
                // node.
                TreeViewNode node = itemData as TreeViewNode;
#pragma warning disable CS0253,RS1024 // Possible unintended reference comparison; right hand side needs cast
                if (node == null && this.TreeView.View != null)
                    node = this.TreeView.View.RootNode.GetNode(itemData);
#pragma warning restore CS0253,RS1024 // Possible unintended reference comparison; right hand side needs cast
                itemInfo = this.GetItemInfo(node);
            }

            if (itemInfo != null)
            {
                // Only flags the item; the next EnsureItems pass rebinds it because dirty items
                // bypass the keep-as-is shortcut.
                itemInfo.IsDirty = true;
            }
        }

        /// <summary>
        /// Refreshes all the nodes.in TreeViewNodes
        /// </summary>
        internal override void RefreshTreeViewItems(int itemIndex = -1)
        {
            if (this.TreeView == null || items == null)
                return;
            for (int i = 0; i < items.Count; i++)
            {
                var item = items[i];
                // -1 marks every item dirty; otherwise only the item at that row.
                if (itemIndex == -1 || item.ItemIndex == itemIndex)
                {
                    item.IsDirty = true;
                }
            }
        }

        /// <summary>
        /// Resets the node item collection.
        /// </summary>
        internal override void ResetTreeViewItems()
        {
            if (items == null)
                return;
            for (int i = 0; i < items.Count; i++)
            {
                var item = items[i];
                // With ItemIndex -1 every item differs from its row, so the next ensure pass
                // rebinds or recycles all of them.
                item.ItemIndex = -1;
                item.IsDirty = true;
            }
        }

        /// <summary>
        /// Resets the tree node collection.Called when iscustomnode value changed
        /// </summary>
        internal override void ResetTreeViewItems(ItemType type, bool needToReload = false)
        {
            if (items == null)
                return;
            for (int i = 0; i < items.Count; i++)
            {
                var item = items[i];
                if (item.ItemType == type)
                {
                    item.IsDirty = true;
                    // IsDirty is set together with the reload flag, keeping the invariant checked
                    // in EnsureItems.
                    item.NeedToReloadNodeView = needToReload;
                }
            }
        }

        internal override void ResetExpanderViewItems()
        {
            if (items == null)
                return;

            for (int i = 0; i < items.Count; i++)
            {
                var item = items[i];
                // The expander view is rebuilt on the next rebind, marked by
                // NeedToReloadExpanderView.
                item.IsDirty = true;
                item.NeedToReloadExpanderView = true;
            }
        }

        internal override void ResetContentViewItems()
        {
            if (items == null)
                return;

            for (int i = 0; i < items.Count; i++)
            {
                var item = items[i];
                // The content view is rebuilt on the next rebind, marked by
                // NeedToReloadContentView.
                item.IsDirty = true;
                item.NeedToReloadContentView = true;
            }
        }

        /// <summary>
        /// Unloads all the nodes in the visual tree.
        /// </summary>
        internal override void UnLoadTreeViewItems()
        {
            if (items == null)
                return;
            for (int i = 0; i < items.Count; i++)
            {
                // Each item is disposed before the list is cleared.
                items[i].Dispose();
            }
            items.Clear();
        }

        /// <summary>
        /// Updates the selected items.
        /// </summary>
        internal override void UpdateSelectedItems()
        {
            if (items == null)
                return;

            for (int i = 0; i < items.Count; i++)
            {
                var item = items[i];

                // Only items currently flagged as selected redraw their selection view.
                if (item.IsSelectedItem)
                    item.InvalidateSelectedItemView();
            }
        }

        /// <summary>
        /// Updates the effects view.
        /// </summary>
        internal override void UpdateEffectsView()
        {
            if (items == null)
                return;

            for (int i = 0; i < items.Count; i++)
            {
                var item = items[i];
                item.InvalidateEffectsView();
            }
        }

        internal override void UpdateTreeViewItemSize(TreeViewItemInfoBase itemInfo)
        {
            // Only realized items are resized; when the queried height differs from the stored
            // one, the node view is reloaded and the container is forced to lay out again.
            if (itemInfo.ItemIndex >= 0 && SetRowHeightForDynamicChange(itemInfo as TreeViewItemInfo))
            {
                itemInfo.NeedToReloadNodeView = true;
                itemInfo.IsDirty = true;
                TreeViewHelper.InvalidateForceLayout(this.TreeView.TreeNodeContainer);
            }
        }

        internal bool SetRowHeightForDynamicChange(TreeViewItemInfo itemInfo)
        {
            double size = 0;

            if (itemInfo.ItemType == Syncfusion.XForms.TreeView.ItemType.Unknown)
            {
                // Unknown items start from ItemHeight × Density; other types start at 0 before
                // QueryNodeSize is asked for a size.
                size = this.TreeView.ItemHeight * this.TreeView.Density;
            }

            return SetRowHeight(itemInfo, itemInfo.ItemIndex, ref size);
        }

        /// <summary>
        /// Process on node collection changed.
        /// </summary>
        /// <param name="action">The action.</param>
        /// <param name="index">The index.</param>
        /// <param name="count">The count.</param>
        internal override void ProcessCollectionChanged(NotifyCollectionChangedAction action, int index, int count)
        {
            // Item indexes at or after the insert point shift by count; e.g. adding 2 at index 3
            // moves an item at row 5 to row 7. Other actions leave indexes unchanged.
            if (action == NotifyCollectionChangedAction.Add)
            {
                for (int i = 0; i < items.Count; i++)
                {
                    var item = items[i];
                    if (item.ItemIndex >= index)
                    {
                        item.ItemIndex += count;
                    }
                }
            }
            else if (action == NotifyCollectionChangedAction.Remove)
            {
                for (int i = 0; i < items.Count; i++)
                {
                    var item = items[i];

                    if (item.ItemIndex >= index)
                    {
                        // Removing 2 at index 3 frees items at rows 3 and 4 (set to -1) and moves
                        // an item at row 6 to row 4.
                        if (item.ItemIndex < index + count)
                        {
                            item.ItemIndex = -1;
                        }
                        else
                        {
                            item.ItemIndex -= count;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        internal override void Dispose()
        {
            UnLoadTreeViewItems();
            // Methods that check items for null return early after this point.
            this.items = null;
            base.Dispose();
        }

        private void ApplyAnimationOnExpandCollapse(TreeViewItemInfo item)
        {
            int count = 0;
            // Expanding uses the negative count of the node's visible descendants; collapsing uses
            // the cached amount for the collapsed node, so following rows slide by that many row
            // heights.
            if (this.NodeInAnimation.IsExpanded)
            {
                count = -(int)this.NodeInAnimation.VisibleNodesCount;
            }
            else
            {
                count = this.NodeInAnimation.GetYAmountCacheOfCollaspedNode();
            }

            if (item.AnimationType == AnimationType.InsertNextNode)
            {
                var treeViewItem = item.Element;
                // Following rows start offset by Height × count and slide to 0 over 350 ms; e.g. a
                // 100 px row and 3 new children give a start offset of -300 px on expand.
                TranslateAnimation animation = new TranslateAnimation(0, 0, item.Element.Height * count, 0);
                animation.Duration = 350;
                treeViewItem.StartAnimation(animation);
            }
            else if (item.AnimationType == AnimationType.InsertChildNode)
            {
                var treeViewItem = item.Element;
                AlphaAnimation animation = new AlphaAnimation(0, 1);
                // New child rows fade in only after the 350 ms slide of the following rows ends,
                // over 150 ms.
                animation.StartOffset = 350;
                animation.Duration = 150;
                treeViewItem.StartAnimation(animation);
            }
            // Reset so a later arrange pass does not replay the animation.
            item.AnimationType = AnimationType.None;
        }
        /// <summary>
        /// Recycles the tree view item.
        /// </summary>
        /// <param name="startRowIndex">Start index of the row.</param>
        /// <param name="endRowIndex">End index of the row.</param>
        /// <param name="rowType">Type of the row.</param>
        /// <returns>Returns the recycled tree view item info.</returns>
        private TreeViewItemInfo RecycleTreeViewItem(int startRowIndex, int endRowIndex, ItemType rowType, bool haschildnodes , int nodelevel)
        {
            if (items == null)
                return null;

            for (int i = 0; i < items.Count; i++)
            {
                var item = items[i];
                // Row of the animating node, or -1 when no animation is pending.
                int animatingItemIndex = this.NodeInAnimation != null ? this.TreeView.View.RootNode.IndexOf(this.NodeInAnimation) : -1;
                if (!item.IsEnsured)
                {
                    // Only unensured items outside the visible range are candidates, so a row
                    // already on screen is never taken.
                    if (item.ItemIndex < startRowIndex || item.ItemIndex > endRowIndex)
                    {
                        if (animatingItemIndex != -1)
                        {
                            // While an animation is pending, meeting a candidate that is free (-1)
                            // or at or after the animating row stops the search and returns null,
                            // so the caller creates a new item instead.
                            if (item.ItemIndex == -1 || animatingItemIndex <= item.ItemIndex)
                            {
                                return null;
                            }
                        }

                        // Level must match as well as type and child flag.
                        if (item.ItemType == rowType && item.Node.HasChildNodes == haschildnodes && item.Node.Level == nodelevel)
                        {
                            return item;
                        }
                    }
                }
            }

            return null;
        }

        private double SetRowHeight(TreeViewItemInfo itemInfo, double itemSpacing)
        {
            int index = itemInfo.ItemIndex;
            double size = 0;
            // Non-Unknown items return 0 without touching the stored row height.
            if (itemInfo.ItemType == ItemType.Unknown)
            {
                size = this.TreeView.ItemHeight * this.TreeView.Density;
                SetRowHeight(itemInfo, index, ref size);
            }

            return size;
        }

        private bool SetRowHeight(TreeViewItemInfo itemInfo, int index, ref double size)
        {
            LineSizeCollection rowHeights = this.TreeView.TreeNodeContainer.RowHeights;
            // QueryNodeSize may replace the default size; the row height is written only when it
            // differs, and the return value reports whether it changed.
            this.QueryNodeSize(index, ref size, itemInfo);
            if (rowHeights[index] != size)
            {
                rowHeights.SetRange(index, index, size);
                return true;
            }

            return false;
        }

        #endregion
    }
}
