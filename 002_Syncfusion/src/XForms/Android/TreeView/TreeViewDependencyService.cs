using Syncfusion.TreeView.Engine;
using Syncfusion.XForms.TreeView;
using System.Collections.ObjectModel;

[assembly: Xamarin.Forms.Dependency(typeof(Syncfusion.XForms.Android.TreeView.TreeViewDependencyService))]
namespace Syncfusion.XForms.Android.TreeView
{
	/// <summary>
	/// Every method here quietly does nothing when the object passed in is not the native Android
	/// tree view.
	/// </summary>
	[Xamarin.Forms.Internals.Preserve(AllMembers = true)]
	class TreeViewDependencyService : ITreeViewDependencyService
	{
        /// <summary>
        /// Collapse the specified item.
        /// </summary>
        /// <param name="nativetreeview">Accept native treeview</param>
        /// <param name="item">Accept Node as item</param>
        public void CollapseNode(object nativetreeview, TreeViewNode item)
        {
            var nativeview = nativetreeview as Syncfusion.Android.TreeView.SfTreeView;
			if (nativeview != null)
				nativeview.CollapseNode(item);
        }

        /// <summary>
        /// Method to collapse all the node which in certain level
        /// </summary>
        /// <param name="level">level of node to be collapsed</param>
        public void CollapseNodes(object nativetreeview, int level)
        {
            var nativeview = nativetreeview as Syncfusion.Android.TreeView.SfTreeView;
			if (nativeview != null)
				nativeview.CollapseNodes(level);
        }

        /// <summary>
        /// Expand the specified item.
        /// </summary>
        /// <param name="nativetreeview">Accept native treeview</param>
        /// <param name="item">Accept Node as item</param>
        public void ExpandNode(object nativetreeview, TreeViewNode item)
        {
            var nativeview = nativetreeview as Syncfusion.Android.TreeView.SfTreeView;
			if (nativeview != null)
				nativeview.ExpandNode(item);
        }

        /// <summary>
        /// Method to expand all the node which in certain level
        /// </summary>
        /// <param name="level">level of node to be expand</param>
        public void ExpandNodes(object nativetreeview, int level)
        {
            var nativeview = nativetreeview as Syncfusion.Android.TreeView.SfTreeView;
			if (nativeview != null)
				nativeview.ExpandNodes(level);
        }

        /// <summary>
        /// Method to expand all nodes in tree view
        /// </summary>
        public void ExpandAll(object nativetreeview)
        {
            var nativeview = nativetreeview as Syncfusion.Android.TreeView.SfTreeView;
            if (nativeview != null)
                nativeview.ExpandNodes(-1);
        }

        /// <summary>
        /// Method to collapse all nodes in tree view
        /// </summary>
        public void CollapseAll(object nativetreeview)
        {
            var nativeview = nativetreeview as Syncfusion.Android.TreeView.SfTreeView;
            if (nativeview != null)
                nativeview.CollapseNodes(-1);
        }

        /// <summary>
        /// Method to update tree view
        /// </summary>
        /// <param name="canResetNodeView">flag to reset treeview item</param>
        public void RefreshView(object nativetreeview, bool canResetNodeView = false)
        {
            var nativeview = nativetreeview as Syncfusion.Android.TreeView.SfTreeView;
			if (nativeview != null)
			   nativeview.RefreshTreeView(true, canResetNodeView);
        }

        /// <summary>
        /// Method to bring the specified node at top of the visible view area.
        /// </summary>
        /// <param name="nativetreeview">native treeview instance</param>
        /// <param name="item">Corresponding node</param>
        /// <param name="disableAnimation">disableAnimation</param>
        public void BringIntoView(object nativetreeview, TreeViewNode item, bool disableAnimation, bool canExpand = false, ScrollToPosition scrollToPosition = default(ScrollToPosition))
        {
            var nativeview = nativetreeview as Syncfusion.Android.TreeView.SfTreeView;
			if (nativeview != null)
			   nativeview.BringIntoView(item, disableAnimation, canExpand, scrollToPosition);
        }

        /// <summary>
        /// Method to bring the specified dataobject node at top of the visible view area.
        /// </summary>
        /// <param name="nativetreeview">native treeview instance</param>
        /// <param name="dataObject">dataObject</param>
        /// <param name="disableAnimation">disableAnimation</param>
        public void BringIntoView(object nativetreeview, object dataObject, bool disableAnimation, bool canExpand = false, ScrollToPosition scrollToPosition = default(ScrollToPosition))
        {
            var nativeview = nativetreeview as Syncfusion.Android.TreeView.SfTreeView;
            if (nativeview != null)
                nativeview.BringIntoView(dataObject, disableAnimation, canExpand, scrollToPosition);
        }

        /// <summary>
        /// Method to reset treeview items
        /// </summary>
		public void ResetTreeViewItems(object nativetreeview, object dataObject = null)
        {
            var nativeview = nativetreeview as Syncfusion.Android.TreeView.SfTreeView;
            if (nativeview != null)
                nativeview.ResetTreeViewItems(dataObject);
        }

        /// <summary>
        /// Gets the checked nodes.
        /// </summary>
        /// <returns>The checked nodes.</returns>
		public ObservableCollection<TreeViewNode> GetCheckedNodes(object nativetreeview)
        {
            var nativeview = nativetreeview as Syncfusion.Android.TreeView.SfTreeView;
            var checkedNodes = new ObservableCollection<TreeViewNode>();
            // When checkboxes are off, or the native tree is missing, the result is an empty
            // collection and never null.
            if (nativeview == null || (nativeview.FormsTreeView.CheckBoxMode == CheckBoxMode.None))
                return checkedNodes;
            // Root nodes are checked first, then their subtrees, so the result is in depth-first
            // order with each parent before its children.
            for (int i = 0; i < nativeview.Nodes.Count; i++)
            {
                // IsChecked is compared with true, so a null (indeterminate) state is not counted
                // as checked.
                if (nativeview.Nodes[i].IsChecked == true)
                {
                    checkedNodes.Add(nativeview.Nodes[i]);
                }
                GetCheckedNodes(nativeview.Nodes[i], checkedNodes);
            }
            return checkedNodes;
        }

        /// <summary>
        /// Walks the subtree depth first and adds to the same collection it returns, so the
        /// caller's list and the return value are one object.
        /// </summary>
        ObservableCollection<TreeViewNode> GetCheckedNodes(TreeViewNode treeViewNode, ObservableCollection<TreeViewNode> checkedNodes)
        {
            for (int i = 0; i < treeViewNode.ChildNodes.Count; i++)
            {
                var childNode = treeViewNode.ChildNodes[i];
                if (childNode.IsChecked == true)
                {
                    checkedNodes.Add(childNode);
                }
                // Recursion is skipped for leaf nodes; very deep trees still recurse once per
                // level.
                if(childNode.HasChildNodes)
                    GetCheckedNodes(childNode, checkedNodes);
            }
            return checkedNodes;
        }
    }
}
