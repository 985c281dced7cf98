using Android.Runtime;
using Android.Views;
using AndroidX.RecyclerView.Widget;

namespace Syncfusion.Android.TreeView
{
    /// <summary>
    /// Implements the tree view item holder.
    /// </summary>
    [Preserve(AllMembers = true)]
    internal class TreeViewItemHolder : AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TreeViewItemHolder"/> class.
        /// </summary>
        /// <param name="itemView">The item view.</param>
        public TreeViewItemHolder(View itemView) : base(itemView)
        {
        }

        /// <summary>
        /// Adds the child view.
        /// </summary>
        /// <param name="treeNodeView">The tree node view.</param>
        internal void AddChildView(TreeNodeView treeNodeView)
        {
            // The tree node view replaces the parent originally passed to the base constructor as
            // the holder's ItemView.
            this.ItemView = treeNodeView;
        }

        /// <summary>
        /// Gets the child view.
        /// </summary>
        internal TreeNodeView GetChildView()
        {
            // Returns null when ItemView is not a TreeNodeView.
            return this.ItemView as TreeNodeView;
        }
    }
}
