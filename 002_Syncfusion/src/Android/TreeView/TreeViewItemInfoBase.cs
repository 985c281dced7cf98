/*
 * Per-row record that links a tree node to its native views: the TreeViewItem element, the
 * TreeNodeView with expander and content, the RecyclerView view holder and an optional ripple
 * effects view. The item generator fills it and reads its reload flags to decide whether views are
 * rebuilt or reused. Setting IsSelectedItem copies the value into the node and repaints the
 * selection layer of the row backgrounds. Setting ItemIndex refreshes the expander's accessibility
 * text. Dispose releases the owned views and the effects handler and drops references.
 */
using System;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using Syncfusion.XForms.Android.EffectsView;
using Syncfusion.XForms.TreeView;

namespace Syncfusion.Android.TreeView
{
    /// <summary>
    /// ViewItemInfo base class.
    /// </summary>
    [global::Android.Runtime.PreserveAttribute(AllMembers = true)]
    public class TreeViewItemInfoBase : ITreeItemView
    {
        private bool isSelecteditem = false;

        public bool IsSelectedItem
        {
            get
            {
                return this.isSelecteditem;
            }

            internal set
            {
                // Assigning the same value returns early, so the node write and the repaint happen
                // only on a change.
                if (value == this.isSelecteditem)
                    return;

                // Node must already be set; the node flag and the backing field are updated
                // together before the repaint reads IsSelectedItem.
                this.Node.IsSelected = this.isSelecteditem = value;
                InvalidateSelectedItemView();
            }
        }

        /// <summary>
        /// These flags force a rebuild of the whole node view, the expander or the content on the
        /// next update; UpdateNodeItem clears all three.
        /// </summary>
        internal bool NeedToReloadNodeView { get; set; }

        internal bool NeedToReloadExpanderView { get; set; }

        internal bool NeedToReloadContentView { get; set; }

        internal RecyclerView.ViewHolder ViewHolder { get; set; }

        internal int ViewType { get; set; }

        internal bool IsDirty { get; set; }
		
 	    internal bool IsEnsured { get; set; }
 
        internal ItemType ItemType { get; set; }

        private int itemIndex = -1;
        /// <summary>
        /// Starts at -1 until a row is assigned. Each change rebuilds the automation text, so
        /// TreeView and TreeNodeView must be set first; for example, AutomationId "Tree" and index
        /// 4 give "TreeItem4 Expander".
        /// </summary>
        internal int ItemIndex
        {
            get
            {                
                return this.itemIndex;
            }

            set
            {                
                if (value == this.itemIndex)
                    return;
                
                this.itemIndex = value;
                this.UpdateAutomation();
            }
        }

        public Syncfusion.TreeView.Engine.TreeViewNode Node { get; internal set; }

        public SfTreeView TreeView { get; internal set; }

        public TreeViewItem Element { get; internal set; }

        internal TreeNodeView TreeNodeView { get; set; }

        internal AnimationType AnimationType { get; set; }

        internal SfEffectsViewRenderer EffectsView { get; set; }

        #region Dispose

        /// <summary>
        /// Runs the disposing path and skips finalization.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion

        public virtual double CalculateHeight()
        {
            return Syncfusion.TreeView.Mapping.CodeSharingHelper.GetAutoFitRowHeight(this, this.TreeView);
        }

        internal void UpdateAutomation()
        {
            // The description is only set for the built-in expander; a templated expander keeps
            // its own.
            if (this.TreeView.FormsTreeView.ExpanderTemplate == null)
                this.TreeNodeView.ExpanderView.ContentDescription = this.TreeView.AutomationId + "Item" + this.ItemIndex.ToString() + " Expander";
        }
        
        internal void InvalidateEffectsView()
        {
            // Nothing is laid out when no effects view was created, as happens outside the
            // Material visual.
            if (this.EffectsView != null)
                this.TreeView.Adapter.LayoutEffectsView(this.Element);
        }
        
        internal void InvalidateSelectedItemView()
        {
            // Before the node view exists there is nothing to paint; the state still lives in the
            // field and the node.
            if (this.TreeNodeView == null)
                return;

            var selectionColor = this.IsSelectedItem ? this.TreeView.SelectionBackgroundColor : Color.Transparent;

            var drawableContent = this.TreeNodeView.ContentView.Background as LayerDrawable;
            var drawableElement = this.Element.Background as LayerDrawable;

            // Both backgrounds must be layer drawables with a BorderView layer; otherwise the
            // repaint is skipped.
            if(drawableElement == null || drawableContent == null)
                return;

            // Without full-row selection only the content area is colored. With it, the whole
            // element, expander included, is colored. Each branch clears the other layer, so
            // toggling FullRowSelect leaves no stale color.
            if (!this.TreeView.FullRowSelect)
            {
                (drawableContent.FindDrawableByLayerId(XForms.Android.TreeView.Resource.Id.BorderView) as GradientDrawable).SetColor(selectionColor);
                (drawableElement.FindDrawableByLayerId(XForms.Android.TreeView.Resource.Id.BorderView) as GradientDrawable).SetColor(Color.Transparent);
            }
            else
            {
                (drawableElement.FindDrawableByLayerId(XForms.Android.TreeView.Resource.Id.BorderView) as GradientDrawable).SetColor(selectionColor);
                (drawableContent.FindDrawableByLayerId(XForms.Android.TreeView.Resource.Id.BorderView) as GradientDrawable).SetColor(Color.Transparent);
            }
                

            // With no ItemsSource the content's first child is recolored if it is a TextView,
            // using the selection or normal foreground color.
            if(this.TreeView.ItemsSource == null)
                this.TreeNodeView.UpdateTextColor(this.IsSelectedItem);
        }

        /// <summary>
        /// The ripple is transparent, lasts 450, and ignores touches, so taps still reach the row's
        /// own gesture handling.
        /// </summary>
        internal virtual SfEffectsViewRenderer OnCreateEffectsView(TreeViewItemInfoBase itemInfo)
        {
            var effectView = new SfEffectsViewRenderer(itemInfo.Element.Context);
            effectView.SetBackgroundColor(Color.Transparent);
            effectView.RippleAnimationDuration = 450f;            
            effectView.ShouldIgnoreTouches = true;
            effectView.AnimationCompleted += this.EffectsView_AnimationCompleted;
            return effectView;
        }

        /// <summary>
        /// Resetting after each animation clears the ripple so the view is ready for the next one.
        /// </summary>
        internal void EffectsView_AnimationCompleted(object sender, EventArgs e)
        {
            var view = sender as SfEffectsViewRenderer;
            if (view != null)
                view.Reset();
        }

        #region Abstract Method

        /// <summary>
        /// Dispose base class objects.
        /// </summary>
        /// <param name="isDisposing">The parameter to check whether dispose is called.</param>
        protected virtual void Dispose(bool isDisposing)
        {
            // Only the disposing path releases anything; the finalizer path leaves the managed
            // views untouched.
            if(isDisposing)
            {
                if (this.ViewHolder != null)
                {
                    this.ViewHolder.Dispose();
                    this.ViewHolder = null;
                }

                if(this.TreeNodeView != null)
                {
                    this.TreeNodeView.Dispose();
                    this.TreeNodeView = null;
                }

                this.Node = null;
                this.TreeView = null;
                 
                if (this.Element != null)
                {
                    this.Element.Dispose();
                    this.Element = null;
                }

                if (this.EffectsView != null)
                {
                    // The handler is unhooked before disposal so the effects view no longer
                    // references this record.
                    this.EffectsView.AnimationCompleted -= this.EffectsView_AnimationCompleted;
                    this.EffectsView.Dispose();
                    this.EffectsView = null;
                }
            }
        }

        #endregion
    }
    
    /// <summary>
    /// ViewItemInfo class, necessary for building Rows
    /// </summary>
    [global::Android.Runtime.PreserveAttribute(AllMembers = true)]
    public class TreeViewItemInfo : TreeViewItemInfoBase
    {
        public TreeViewItemInfo()
        {
            // Ensures the first UpdateNodeItem call creates a view holder instead of trying to
            // recycle one.
            this.NeedToReloadNodeView = true;
        }
    }
}
