/*
 * Builds and refreshes the per-row records that tie tree nodes to native views. CreateNodeItem
 * makes a fresh TreeViewItemInfo and wraps a new TreeViewItem element in it. Under the Material
 * visual it also adds an effects view. It then adds the element to the tree's node container and
 * hands the record to UpdateNodeItem. UpdateNodeItem either creates a view holder through the
 * adapter or reuses the existing one, clears the reload flags, syncs selection, binds data and
 * tags insert animations. The only state is the tree view reference, which Dispose clears, so the
 * generator is not used after Dispose.
 */
using System;

namespace Syncfusion.Android.TreeView
{
    internal class ItemGenerator
    {
        #region Fields

        private SfTreeView TreeView;
        #endregion

        #region Constructor
        public ItemGenerator(SfTreeView treeView)
        {
            this.TreeView = treeView;
        }
        #endregion

        #region Method     
        /// <summary>
        /// Disposes the backing fields.
        /// </summary>
        public void Dispose()
        {
            this.TreeView = null;
        }
        
        /// <summary>
        /// A new TreeViewItemInfo starts with NeedToReloadNodeView set, so the UpdateNodeItem call
        /// below always creates a view holder for it.
        /// </summary>
        internal TreeViewItemInfo CreateNodeItem(int rowindex, Syncfusion.TreeView.Engine.TreeViewNode treeViewNode)
        {
            TreeViewItemInfo itemInfo = new TreeViewItemInfo();
            
            //Adding element to content
            itemInfo.Element = OnCreateTreeViewItem(XForms.TreeView.ItemType.Unknown);

            // The effects view is only created here; UpdateNodeItem inserts it into the element at
            // child index 1 under the same Material check.
            if (this.TreeView.ActualVisual == Xamarin.Forms.VisualMarker.Material)
                itemInfo.EffectsView = itemInfo.OnCreateEffectsView(itemInfo);
            
            itemInfo.ItemType = XForms.TreeView.ItemType.Unknown;

            itemInfo.TreeView = this.TreeView;
            
            // The back-reference lets the element's touch handling and layout code reach this
            // record, so it must be set before the element is laid out.
            itemInfo.Element.TreeViewItemInfo = itemInfo;
            
            this.TreeView.TreeNodeContainer.AddChild(itemInfo.Element);
            
            UpdateNodeItem(itemInfo, rowindex, treeViewNode);

            return itemInfo;
        }

        internal void UpdateNodeItem(TreeViewItemInfoBase itemInfo, int rowindex, Syncfusion.TreeView.Engine.TreeViewNode treeViewnode)
        {
            itemInfo.Node = treeViewnode;
            // viewType is fixed at 0, so the ViewType test below only forces a new holder for a
            // record holding some other type.
            var viewType = 0;

            Control.Helpers.TreeViewHelper.ValidateExpanderView(this.TreeView, itemInfo);
            Xamarin.Forms.DataTemplate expanderTemplate = null;
            Xamarin.Forms.DataTemplate contentTemplate = null;

            // Here by check the previous record binding view's visible while the animation is not completed.
            if (itemInfo.ViewHolder != null && !itemInfo.NeedToReloadNodeView && !itemInfo.Node.ShowExpanderAnimation)
            {
                expanderTemplate = Control.Helpers.TreeViewHelper.ValidateExpanderAndContentViewToRefresh(this.TreeView, itemInfo, true);
                contentTemplate = Control.Helpers.TreeViewHelper.ValidateExpanderAndContentViewToRefresh(this.TreeView, itemInfo, false);
            }

            // If not recycle creates new view with viewtype, binds viewtype and
            // create view holder and bind record corresponds with the position.            
            if (itemInfo.NeedToReloadNodeView || itemInfo.ViewHolder == null || itemInfo.ViewType != viewType)
            {
                itemInfo.ViewHolder = this.TreeView.Adapter.OnCreateViewHolder(itemInfo.Element, viewType);

                // Attach view to parent element.
                itemInfo.Element.AddChild(itemInfo.ViewHolder.ItemView);
                if (this.TreeView.ActualVisual == Xamarin.Forms.VisualMarker.Material)
                    itemInfo.Element.AddChild(itemInfo.EffectsView, 1);
                itemInfo.TreeNodeView.WireMeasureInvalidateEvent();
                itemInfo.ViewType = viewType;
            }
            else // Recycle the view if view is not null.
            {
                if (itemInfo.NeedToReloadExpanderView || itemInfo.NeedToReloadContentView)
                    this.TreeView.Adapter.RefreshExpanderAndContentView(itemInfo, this.TreeView, expanderTemplate, contentTemplate);
            }

            // The flags are cleared after either branch, so the next update reuses the holder
            // unless someone sets them again.
            itemInfo.NeedToReloadNodeView = false;
            itemInfo.NeedToReloadContentView = false;
            itemInfo.NeedToReloadExpanderView = false;

            // The item counts as selected when SelectedItems holds either the node or its content
            // object. Assigning it also writes Node.IsSelected and repaints the row.
            itemInfo.IsSelectedItem = this.TreeView.SelectedItems.Contains(treeViewnode) || this.TreeView.SelectedItems.Contains(treeViewnode.Content);

            if (Control.Helpers.TreeViewHelper.ContainsChildren(itemInfo.Element))
                this.TreeView.Adapter.OnBindViewHolder(itemInfo.ViewHolder, rowindex);

            //// If any item is newly added and needs to show an addition animation.
            int itemindex = this.TreeView.View.RootNode.IndexOf(this.TreeView.LayoutManager.NodeInAnimation);

            // itemindex is the position of the node being animated within the root node, or -1
            // when none applies. For example, with itemindex 3, a row whose parent item is already
            // InsertChildNode or sits at index 3 becomes InsertChildNode. Any other row past index
            // 3 becomes InsertNextNode.
            if (itemindex != -1)
            {
                var parentitem = this.TreeView.LayoutManager.GetItemInfo(treeViewnode.ParentNode);

                if (parentitem != null)
                    if (parentitem.AnimationType == XForms.TreeView.AnimationType.InsertChildNode || parentitem.ItemIndex == itemindex)
                        itemInfo.AnimationType = XForms.TreeView.AnimationType.InsertChildNode;

                if (rowindex > itemindex && itemInfo.AnimationType != XForms.TreeView.AnimationType.InsertChildNode)
                    itemInfo.AnimationType = XForms.TreeView.AnimationType.InsertNextNode;
            }

            // Setting ItemIndex also refreshes the expander's automation text when the index
            // changes.
            Control.Helpers.TreeViewHelper.SetItemVisibility(itemInfo.Element, true);
            itemInfo.ItemIndex = rowindex;
            itemInfo.IsDirty = false;
            itemInfo.NeedToReloadNodeView = false;                     
            itemInfo.IsEnsured = true;
        }

        /// <summary>
        /// Calls when trying to create treeview item.
        /// </summary>
        /// <param name="type">The item type.</param>
        /// <returns>The tree view item.</returns>
        protected virtual TreeViewItem OnCreateTreeViewItem(XForms.TreeView.ItemType type)
        {
            // Subclasses can override this to supply a different element type.
            return new TreeViewItem(this.TreeView.Context);
        }
        #endregion
    }
}
