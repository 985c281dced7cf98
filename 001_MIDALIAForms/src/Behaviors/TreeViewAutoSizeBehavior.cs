using Syncfusion.XForms.TreeView;
using Xamarin.Forms;

namespace MIDALIA.Forms.Behaviors
{
    /// <summary>
    /// Sizes the rows of a tree view with dynamic node sizes: the top-level rows ZeroLevelNodeHeight
    /// high, the deeper ones as high as their content needs.
    /// </summary>
    public class TreeViewAutoSizeBehavior : Behavior<SfTreeView>
    {
        public int ZeroLevelNodeHeight { get; set; }

        protected override void OnAttachedTo(SfTreeView bindable)
        {
            base.OnAttachedTo(bindable);
            bindable.QueryNodeSize += OnQueryNodeSize;
        }

        protected override void OnDetachingFrom(SfTreeView bindable)
        {
            bindable.QueryNodeSize -= OnQueryNodeSize;
            base.OnDetachingFrom(bindable);
        }

        private void OnQueryNodeSize(object sender, QueryNodeSizeEventArgs e)
        {
            e.Height = e.Node.Level == 0 ? ZeroLevelNodeHeight : e.TreeNodeInfo.CalculateHeight();
            e.Handled = true;
        }
    }
}
