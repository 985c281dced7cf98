/*
 * Turns tap, double-tap and hold gestures on an Android tree view into expand, collapse and
 * selection changes, and keeps SelectedItems, SelectedItem and CurrentItem consistent with each
 * other and with the Xamarin.Forms tree view. Gestures enter through HandleTouchInteraction, and
 * ProcessSelection sends them by SelectionMode to a single-item or a toggle path. Both paths end
 * in ProcessItemSelection, which raises SelectionChanging, edits SelectedItems, refreshes item
 * views and raises SelectionChanged. While the controller edits selection state itself, the
 * IsInSelection flag is set, and the Process*Changed methods then skip their validation and
 * reprocessing. Items are stored as node content when ItemsSource is set and as nodes otherwise.
 */
using Android.Graphics;
using Android.OS;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Syncfusion.TreeView.Engine;
using Syncfusion.Android.TreeView.Control.Helpers;
using Android.Widget;
using Color = Android.Graphics.Color;
using Point = Android.Graphics.Point;
using SelectionMode = Syncfusion.XForms.TreeView.SelectionMode;
using System.Collections.ObjectModel;
using Syncfusion.XForms.Android.EffectsView;
using Android.Views;
using Xamarin.Forms;
using Syncfusion.XForms.TreeView;

namespace Syncfusion.Android.TreeView
{
    /// <summary>
    /// Keeps all members from being stripped by the Xamarin.Android linker.
    /// </summary>
    [global::Android.Runtime.PreserveAttribute(AllMembers = true)]
    public class SelectionController : IDisposable
    {
        #region private & internal field
        /// <summary>
        /// True while this controller is editing SelectedItems, SelectedItem or CurrentItem. The
        /// change handlers below check it so they do not re-validate or reprocess changes the
        /// controller is making.
        /// </summary>
        internal bool IsInSelection;
        /// <summary>
        /// Main-looper Handler that posts the delayed Expanded and Collapsed events. The posted
        /// callbacks raise their event only while this field is non-null, so Dispose, which nulls
        /// it, stops any pending raises.
        /// </summary>
        private Handler timer;
        #endregion

        #region Public properties

        #region TreeView
        /// <summary>
        /// Gets or sets the SfTreeView for the SelectionController
        /// </summary>
        /// <value>Syncfusion.Android.TreeView.SfTreeView.</value>
        protected internal SfTreeView TreeView;
        #endregion

        #endregion

        #region Constructor
        public SelectionController(SfTreeView treeView)
        {
            TreeView = treeView;
        }
        #endregion

        #region Methods

        #region  Public methods
        /// <summary>
        /// Releases unmanaged and - optionally - managed resources
        /// </summary>
        public void Dispose()
        {

            Dispose(true);
            System.GC.SuppressFinalize(this);
        }
        #endregion

        #region Virtual methods
        /// <summary>
        /// Only the managed path does work. It disposes the Handler and drops the TreeView
        /// reference.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (timer != null)
                {
                    timer.Dispose();
                    timer = null;
                }

                TreeView = null;
            }
        }
        #endregion

        #region Protected Method
        /// <summary>
        /// Handles a SelectedItems change that came from outside. With None, any item throws, and
        /// with Single or SingleDeselect, more than one item throws, while Multiple and Extended
        /// accept any count. It then recomputes SelectedItem and CurrentItem and rebuilds the item
        /// views.
        /// </summary>
        protected internal virtual void ProcessSelectedItemsCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            var selectionMode = TreeView.SelectionMode;
            if (!IsInSelection)
            {
                if (selectionMode == SelectionMode.None && TreeView.SelectedItems.Count > 0)
                    throw new InvalidOperationException("When SelectionMode is None, unable to add the SelectedItems.");

                if (selectionMode == SelectionMode.Single || selectionMode == SelectionMode.SingleDeselect)
                {
                    if (TreeView.SelectedItems.Count > 1)
                        throw new InvalidOperationException("When SelectionMode is Single, unable to select more than one item.");
                }

                // ProcessCurrentItemChanged and ProcessSelectedItemChanged skip their work while
                // this flag is set, so the property updates below are not treated as outside
                // changes.
                IsInSelection = true;
                UpdateSelectionProperties();
                TreeView.LayoutManager.ResetTreeViewItems(ItemType.Unknown);
                TreeView.RefreshTreeNodeContainer();
                IsInSelection = false;
            }
            // This is a reference comparison. The collection is assigned to the Forms view only
            // when that view holds a different instance, so it is never replaced with itself.
            if (TreeView.FormsTreeView != null && TreeView.FormsTreeView.SelectedItems != TreeView.SelectedItems as ObservableCollection<object>)
                TreeView.FormsTreeView.SelectedItems = TreeView.SelectedItems;
        }

        #endregion

        #region Animation

        /// <summary>
        /// Runs only under the Material visual. The ripple colour is picked to contrast with
        /// SelectionBackgroundColor, then a ripple starts from the top.
        /// </summary>
        protected virtual void AnimateSelectedItem(ViewGroup selectedView, TreeViewItemInfoBase itemInfo)
        {
            if (TreeView.ActualVisual == VisualMarker.Material)
            {
                itemInfo.EffectsView.RippleColor = GetRippleColor(itemInfo.TreeView.SelectionBackgroundColor);
                itemInfo?.EffectsView.ApplyEffects(SfEffects.Ripple, RippleStartPosition.Top);
            }
        }
        #endregion

        #endregion

        #region Internal implementation
        /// <summary>
        /// Each gesture first raises its item event, and a false result ends processing. Selection
        /// runs only for ItemType.Unknown items and only when the gesture matches SelectionGesture.
        /// Afterwards, under Material, a selected item gets the ripple, whether or not this gesture
        /// changed the selection.
        /// </summary>
        internal void HandleTouchInteraction(TouchGesture gesture, TreeViewItemInfoBase itemInfo, Point position, bool isExpanderView)
        {

            switch (gesture)
            {
                case TouchGesture.Tap:
                    // A tap on the expander toggles the node. If a NodeCollapsing or NodeExpanding
                    // handler refuses, the tap stops here, with no ItemTapped event and no
                    // selection.
                    if (isExpanderView && itemInfo.Node.HasChildNodes && !ProcessExpanderInteraction(itemInfo.Node))
                        return;
                    else if (!isExpanderView && itemInfo.Node.HasChildNodes && TreeView.ExpandActionTarget == ExpandActionTarget.Node)
                        ProcessExpanderInteraction(itemInfo.Node, false);
                    // A tap on the row body toggles the node only when ExpandActionTarget is Node.
                    // That toggle passes false, so selected descendants stay selected when the
                    // node collapses.
                    if (!TreeView.RaiseItemTapped(itemInfo.Node, position))
                        return;
                    if (itemInfo.ItemType == ItemType.Unknown && TreeView.SelectionGesture == TouchGesture.Tap)
                        ProcessSelection(itemInfo);
                    break;
                case TouchGesture.DoubleTap:
                    if (!TreeView.RaiseItemDoubleTapped(itemInfo.Node, position))
                        return;
                    if (itemInfo.ItemType == ItemType.Unknown && TreeView.SelectionGesture == TouchGesture.DoubleTap)
                        ProcessSelection(itemInfo);
                    break;
                case TouchGesture.Holding:
                    if (!TreeView.RaiseItemHolding(itemInfo.Node, position))
                        return;
                    if (itemInfo.ItemType == ItemType.Unknown && TreeView.SelectionGesture == TouchGesture.Holding)
                        ProcessSelection(itemInfo);
                    break;
            }

            // This also applies to items that were already selected before the gesture.
            if (TreeView.ActualVisual == VisualMarker.Material && itemInfo.IsSelectedItem)
            {
                ContentView content = TreeView.FullRowSelect ? itemInfo.Element : itemInfo.TreeNodeView.ContentView;
                AnimateSelectedItem(content, itemInfo);
            }
        }
        #endregion

        #region Node Expanding/collapsing methods
        /// <summary>
        /// Returns false only when the Collapsing or Expanding event refuses, otherwise true. On
        /// collapse with processselection, selected descendants are deselected, and the collapsed
        /// node is selected in their place unless it already is. For example, if A is expanded with
        /// grandchild C selected, collapsing A removes C and adds A.
        /// </summary>
        internal bool ProcessExpanderInteraction(TreeViewNode treeViewNode, bool processselection = true)
        {
            if (treeViewNode.IsExpanded)
            {
                if (!TreeView.RaiseNodeCollapsingEvent(treeViewNode))
                    return false;

                if (processselection)
                {
                    List<object> removedItems = RemoveSelectedTreeNodeItems(treeViewNode);
                    if (removedItems.Count > 0)
                    {
                        // The node is resolved to the same form stored in SelectedItems, so
                        // Contains compares like with like.
                        var item = ResolveTreeNodeContent(treeViewNode);
                        if (TreeView.SelectedItems.Contains(item))
                            ProcessItemSelection(null, removedItems, false, false);
                        else
                            ProcessItemSelection(item, removedItems, false, false);
                    }
                }

                TreeView.CollapseNode(treeViewNode);
                // With animation enabled, NodeCollapsed fires 500 ms after CollapseNode. Otherwise
                // it fires immediately.
                if (TreeView.IsAnimationEnabled)
                    RaiseNodeCollapsedEventWithDelay(new TimeSpan(0, 0, 0, 0, 500), treeViewNode);
                else
                    TreeView.RaiseNodeCollapsedEvent(treeViewNode);
            }
            else
            {
                if (!TreeView.RaiseNodeExpandingEvent(treeViewNode))
                    return false;
                // If a LoadOnDemandCommand can execute for this node, expansion is handed to that
                // command. ExpandNode and the Expanded event are then not called here.
                if (TreeView.FormsTreeView.LoadOnDemandCommand != null && TreeView.FormsTreeView.LoadOnDemandCommand.CanExecute(treeViewNode))
                    TreeView.FormsTreeView.RaiseLoadOnDemandCommand(treeViewNode);
                else
                {
                    TreeView.ExpandNode(treeViewNode);
                    if (TreeView.IsAnimationEnabled)
                        RaiseNodeExpandedEventWithDelay(new TimeSpan(0, 0, 0, 0, 650), treeViewNode);
                    else
                        TreeView.RaiseNodeExpandedEvent(treeViewNode);
                }
            }
            return true;
        }
        #endregion

        #region Selection methods

        /// <summary>
        /// None ignores the gesture, and Multiple goes to the toggle path. Single, SingleDeselect
        /// and Extended all take the single-item path.
        /// </summary>
        internal void ProcessSelection(TreeViewItemInfoBase itemInfo, object itemdata = null)
        {
            if (TreeView.SelectionMode == SelectionMode.None)
                return;

            else if (TreeView.SelectionMode == SelectionMode.Multiple)
            {
                ProcessMultipleSelection(itemInfo, itemdata);
                return;
            }

            ProcessSingleSelection(itemInfo, itemdata);
        }

        /// <summary>
        /// Falls back to the tapped node when no item is given, then resolves it to the stored
        /// form. With nothing selected, it adds the item. With one item selected, tapping the same
        /// item keeps it in Single and Extended but deselects it in SingleDeselect, and tapping a
        /// different item replaces it.
        /// </summary>
        internal void ProcessSingleSelection(TreeViewItemInfoBase itemInfo, object itemdata = null)
        {
            itemdata = itemdata == null ? itemInfo.Node : itemdata;
            itemdata = ResolveTreeNodeContent(itemdata);

            if (TreeView.SelectedItems.Count == 0)
            {
                ProcessItemSelection(itemdata, null);
            }
            else if (TreeView.SelectedItems.Count == 1)
            {
                if (TreeView.SelectedItems.Contains(itemdata))
                {
                    if (TreeView.SelectionMode == SelectionMode.Single || TreeView.SelectionMode == SelectionMode.Extended)
                        return;
                    else
                        ProcessItemSelection(null, itemdata);
                }
                else
                {
                    ProcessItemSelection(itemdata, TreeView.SelectedItems[TreeView.SelectedItems.Count - 1]);
                }
            }
            else if (TreeView.SelectedItems.Count > 1)
            {
                // Extended keeps only the tapped item, comparing entries by reference. For
                // example, with [A,B,C] selected, tapping B removes A and C, and tapping D removes
                // all three and adds D.
                if (TreeView.SelectionMode == SelectionMode.Extended)
                {
                    List<object> removeditems = new List<object>();
                    for (int i = 0; i < TreeView.SelectedItems.Count; i++)
                    {
                        var item = TreeView.SelectedItems[i];
                        if (item != itemdata)
                            removeditems.Add(item);
                    }
                    ProcessItemSelection(TreeView.SelectedItems.Contains(itemdata) ? null : itemdata, removeditems);
                }
                else if (TreeView.SelectionMode == SelectionMode.Multiple)
                {
                    // Multiple toggles the item here, using the same behaviour as
                    // ProcessMultipleSelection.
                    ProcessMultipleSelection(null, itemdata);
                }
            }
        }

        /// <summary>
        /// Toggles the item. A selected item is removed with forced layout and the reset flag, and
        /// an unselected one is added.
        /// </summary>
        internal void ProcessMultipleSelection(TreeViewItemInfoBase itemInfo, object itemdata = null)
        {
            itemdata = itemdata == null ? itemInfo.Node : itemdata;
            itemdata = ResolveTreeNodeContent(itemdata);
            if (TreeView.SelectedItems.Contains(itemdata))
                ProcessItemSelection(null, itemdata, true, true);
            else
                ProcessItemSelection(itemdata, null);

        }

        /// <summary>
        /// Each argument may be a single item, a List&lt;object&gt; of items, or null. A list is
        /// used as is, not copied, and the same instances reach both events. Additions are applied
        /// before removals, and each item's view is refreshed before the collection edit.
        /// </summary>
        internal void ProcessItemSelection(object addedItem, object removedItem, bool needtoforcelayout = true, bool needtoresetcurrentitem = false)
        {
            List<object> newlystateditems = new List<object>();
            List<object> newlyremovedisitems = new List<object>();

            List<object> addeditems = addedItem as List<object>;
            List<object> removeditems = removedItem as List<object>;

            if (addeditems != null)
                newlystateditems = addeditems;
            else if (addedItem != null)
                newlystateditems.Add(addedItem);
            if (removeditems != null)
                newlyremovedisitems = removeditems;
            else if (removedItem != null)
                newlyremovedisitems.Add(removedItem);

            // If SelectionChanging is refused, nothing changes and SelectionChanged is not raised.
            if (!TreeView.RaiseSelectionChangingEvent(newlystateditems, newlyremovedisitems))
                return;
            IsInSelection = true;
            for (int i = 0; i < newlystateditems.Count; i++)
            {
                var data = newlystateditems[i];
                TreeView.LayoutManager.RefreshTreeViewItem(data);
                TreeView.SelectedItems.Add(data);
            }
            for (int i = 0; i < newlyremovedisitems.Count; i++)
            {
                var data = newlyremovedisitems[i];
                TreeView.LayoutManager.RefreshTreeViewItem(data);
                TreeView.SelectedItems.Remove(data);
            }
            // Only added items whose view element currently exists get the ripple.
            for (int i = 0; i < newlystateditems.Count; i++)
            {
                var item = TreeView.LayoutManager.GetItemInfo(newlystateditems[i]);
                if (item != null && item.Element != null)
                {
                    ContentView content = TreeView.FullRowSelect ? item.Element : item.TreeNodeView.ContentView;
                    AnimateSelectedItem(content, item);
                }
            }
            UpdateSelectionProperties(true, needtoresetcurrentitem);
            if (needtoforcelayout)
                TreeViewHelper.InvalidateForceLayout(TreeView.TreeNodeContainer);
            // The flag is cleared before SelectionChanged is raised, so changes made by a
            // SelectionChanged handler go through the normal change handlers.
            IsInSelection = false;
            TreeView.RaiseSelectionChangedEvent(newlystateditems, newlyremovedisitems);
        }

        #region property selection
        /// <summary>
        /// Applies an outside set of SelectedItem or CurrentItem. In Single and SingleDeselect, an
        /// old value that is still selected is cleared first, while in Multiple and Extended it
        /// stays.
        /// </summary>
        internal void ProcessSelectionPropertiesChanged(object oldValue, object newValue, bool isSelectedItem)
        {
            IsInSelection = true;
            if (TreeView.SelectionMode == SelectionMode.Single || TreeView.SelectionMode == SelectionMode.SingleDeselect)
            {
                if (TreeView.SelectedItems.Contains(oldValue))
                {
                    TreeView.LayoutManager.RefreshTreeViewItem(oldValue);
                    TreeView.SelectedItems.Clear();
                }
            }
            if (newValue != null)
            {
                TreeView.LayoutManager.RefreshTreeViewItem(newValue);
                // UpdateSelectionProperties takes the first entry as SelectedItem and the last as
                // CurrentItem, so a new SelectedItem goes to the front and a new CurrentItem to
                // the end. For example, in Multiple with [A,B], setting SelectedItem to C gives
                // [C,A,B] with CurrentItem B, and setting CurrentItem to C gives [A,B,C].
                if (isSelectedItem)
                    TreeView.SelectedItems.Insert(0, newValue);
                else
                    TreeView.SelectedItems.Add(newValue);
            }
            UpdateSelectionProperties();
            IsInSelection = false;
            // The force layout happens after the flag is cleared and only when the container
            // exists.
            if (TreeView.TreeNodeContainer != null)
                TreeViewHelper.InvalidateForceLayout(TreeView.TreeNodeContainer);
        }

        /// <summary>
        /// In None mode, an outside non-null CurrentItem throws, but null is always allowed. The
        /// Forms view is updated afterwards whether or not the change came from the controller.
        /// </summary>
        internal void ProcessCurrentItemChanged(object oldValue, object newValue)
        {
            var mode = TreeView.SelectionMode;
            if (!IsInSelection)
            {
                if (mode == SelectionMode.None && newValue != null)
                    throw new InvalidOperationException("When SelectionMode is None, unable to set the CurrentItem.");
                ProcessSelectionPropertiesChanged(oldValue, newValue, false);
            }
            if (newValue != null && mode == SelectionMode.Multiple)
            {
                // for refreshing tick mark
                TreeView.LayoutManager.RefreshTreeViewItem(newValue);
            }
            if (TreeView.FormsTreeView != null && TreeView.FormsTreeView.CurrentItem != newValue)
                TreeView.FormsTreeView.CurrentItem = newValue;
        }

        /// <summary>
        /// This follows the same rules as ProcessCurrentItemChanged, except that the new value is
        /// inserted at the front of SelectedItems.
        /// </summary>
        internal void ProcessSelectedItemChanged(object oldValue, object newValue)
        {
            if (!IsInSelection)
            {
                if (TreeView.SelectionMode == SelectionMode.None && newValue != null)
                    throw new InvalidOperationException("When SelectionMode is None, unable to set the SelectedItem.");

                ProcessSelectionPropertiesChanged(oldValue, newValue, true);
            }
            if (TreeView.FormsTreeView != null && TreeView.FormsTreeView.SelectedItem != newValue)
                TreeView.FormsTreeView.SelectedItem = newValue;
        }

        /// <summary>
        /// Adds every entry of topLevelNode that is not yet selected to SelectedItems, and sets
        /// SelectedItem and CurrentItem from them. It adds content objects when ItemsSource is set,
        /// and nodes otherwise. More than one entry requires Multiple or Extended.
        /// </summary>
        internal void SelectAll(TopLevelNode topLevelNode)
        {
            var selectionMode = TreeView.SelectionMode;
            // A single entry passes this check in any mode, including None.
            if (topLevelNode.Count > 1 && (selectionMode != SelectionMode.Multiple && selectionMode != SelectionMode.Extended))
                throw new InvalidOperationException("When SelectionMode is not Multiple or Extended, unable to select more than one item");
            IsInSelection = true;
            for (int i = 0; i < topLevelNode.Count; i++)
            {
                var node = topLevelNode[i];
                var childItem = TreeView.ItemsSource == null ? node : node.Content;
                // Entries that are already selected are skipped, so no duplicates are added.
                if (!TreeView.SelectedItems.Contains(childItem))
                    TreeView.SelectedItems.Add(childItem);
            }
            // SelectAll does not go through ProcessItemSelection, so neither SelectionChanging nor
            // SelectionChanged is raised here.
            UpdateSelectionProperties();
            TreeView.LayoutManager.ResetTreeViewItems(ItemType.Unknown);

            IsInSelection = false;
            TreeViewHelper.InvalidateForceLayout(TreeView.TreeNodeContainer);
        }

        /// <summary>
        /// An empty collection clears both properties. Otherwise CurrentItem becomes the last entry
        /// and SelectedItem the first. For example, [A,B,C] gives SelectedItem A and CurrentItem C.
        /// SelectedItem is assigned only when it differs.
        /// </summary>
        internal void UpdateSelectionProperties(bool canFocusTreeView = false, bool resetCurrentItem = false, object currentitem = null)
        {
            if (TreeView.SelectedItems.Count <= 0)
            {
                TreeView.CurrentItem = null;
                TreeView.SelectedItem = null;
                return;
            }
            object lastItem = TreeView.SelectedItems[TreeView.SelectedItems.Count - 1];
            TreeView.CurrentItem = lastItem;
            object firstItem = TreeView.SelectedItems[0];
            if (TreeView.SelectedItem != firstItem)
                TreeView.SelectedItem = firstItem;
        }

        #endregion

        #endregion

        #region private methods
        /// <summary>
        /// Each call replaces the field with a new Handler and posts the raise after the interval,
        /// for example 650 ms for expand.
        /// </summary>
        void RaiseNodeExpandedEventWithDelay(TimeSpan interval, TreeViewNode treeViewNode)
        {
            if (timer != null)
                timer = null;
            timer = new Handler(Looper.MainLooper);
            timer.PostDelayed(() =>
            {
                if (timer != null)
                    TreeView.RaiseNodeExpandedEvent(treeViewNode);
            }, (long)interval.TotalMilliseconds);
        }

        /// <summary>
        /// This works like the expanded variant; the collapse path passes 500 ms.
        /// </summary>
        void RaiseNodeCollapsedEventWithDelay(TimeSpan interval, TreeViewNode treeViewNode)
        {
            if (timer != null)
                timer = null;
            timer = new Handler(Looper.MainLooper);
            timer.PostDelayed(() =>
            {
                if (timer != null)
                    TreeView.RaiseNodeCollapsedEvent(treeViewNode);
            }, (long)interval.TotalMilliseconds);
        }

        /// <summary>
        /// Walks all descendants of the node depth-first, but not the node itself. It collects the
        /// resolved items that are in SelectedItems, listing a child's descendants before the
        /// child. For example, with A→B→C and both B and C selected, calling it for A returns
        /// [C,B].
        /// </summary>
        private List<object> RemoveSelectedTreeNodeItems(TreeViewNode treeViewNode)
        {
            var removeItems = new List<object>();

            for (int i = 0; i < treeViewNode.ChildNodes.Count; i++)
            {
                var childNode = treeViewNode.ChildNodes[i];
                if (childNode.HasChildNodes)
                {
                    var removeditems = RemoveSelectedTreeNodeItems(childNode);
                    for (int j = 0; j < removeditems.Count; j++)
                    {
                        removeItems.Add(removeditems[j]);
                    }
                    var resolvedtreeNodeItem = ResolveTreeNodeContent(childNode);
                    if (TreeView.SelectedItems != null && TreeView.SelectedItems.Contains(resolvedtreeNodeItem))
                        removeItems.Add(resolvedtreeNodeItem);
                }
                else
                {
                    var resolvedtreeNodeItem = ResolveTreeNodeContent(childNode);
                    if (TreeView.SelectedItems != null && TreeView.SelectedItems.Contains(resolvedtreeNodeItem))
                        removeItems.Add(resolvedtreeNodeItem);
                }
            }
            return removeItems;
        }

        /// <summary>
        /// Maps a node or content object to the form stored in SelectedItems. Null, or an item with
        /// no matching node, gives null. An empty root collection returns the input unchanged.
        /// Otherwise it returns the node's Content when ItemsSource is set, and the node itself if
        /// not.
        /// </summary>
        private object ResolveTreeNodeContent(object itemdata)
        {
            if (itemdata == null)
                return null;

            if (TreeView.View.RootNode.Count == 0)
                return itemdata;

            var node = TreeView.View.RootNode.GetNode(itemdata, false);
            if (node == null)
                return null;
            if (TreeView.ItemsSource != null)
                return node.Content;
            return node;
        }

        /// <summary>
        /// Weights the 0–255 channels with the BT.709 luma coefficients, ignoring alpha. Above 128
        /// the ripple is black, otherwise white. For example, (173,216,230) gives about 208, so
        /// black, and (0,0,139) gives about 10, so white.
        /// </summary>
        private Color GetRippleColor(Color color)
        {
            var R = color.R;
            var G = color.G;
            var B = color.B;
            var Luma = 0.2126 * R + 0.7152 * G + 0.0722 * B;
            if (Luma > 128)
                return Color.Black;
            else
                return Color.White;
        }

        #endregion
    }
}
