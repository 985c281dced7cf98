using Syncfusion.Android.TreeView;
using Syncfusion.TreeView.Mapping;
using Syncfusion.XForms.TreeView;
using Android.Views;
using Xamarin.Forms;
using View = Android.Views.View;
using SfTreeView = Syncfusion.Android.TreeView.SfTreeView;
using Xamarin.Forms.Platform.Android;
using Syncfusion.Android.TreeView.Control.Helpers;

namespace Syncfusion.XForms.Android.TreeView
{
    /// <summary>
    /// Builds native row views from the forms ItemTemplate and ExpanderTemplate and binds them to
    /// nodes.
    /// </summary>
    [Xamarin.Forms.Internals.Preserve(AllMembers = true)]
    class FormsTreeViewAdapter : TreeViewAdapter
    {
        /// <summary>
        /// To set data and create treeview item in form
        /// </summary>
        /// <param name="isExpanderView">Flag to indicate expander view set</param>
        /// <param name="itemInfo">treeview item info</param>
        /// <returns>forms treeview item</returns>
        internal View CreateNativePlatformView(bool isExpanderView, TreeViewItemInfoBase itemInfo)
        {
            var treeNodeView = itemInfo.TreeNodeView;
            SfTreeView treeView = treeNodeView.TreeViewItemInfo.TreeView;
            var template = TreeViewHelper.GetDataTemplate(treeView, itemInfo, isExpanderView);
            // No template means null, which makes the callers fall back to the base adapter's
            // default view.
            if (template == null)
                return null;
            var bindingContext = GetViewBindingContext(itemInfo);
            var formsTreeView = treeView.FormsTreeView;
            var expanderWidth = (int)(treeView.ExpanderWidth);
            var contentWidth = formsTreeView.Width;
            // The template used is stored on the row so a later refresh can tell whether it
            // changed.
            if (isExpanderView)
                treeNodeView.ExpanderTemplate = template;
            else
                treeNodeView.ContentViewTemplate = template;
            var formsView = template.GetViewFromTemplate();
            if (isExpanderView)
            {
                // To get expander view width and height
                return ViewExtension.ConvertFormsToNativeView(formsTreeView, formsView, expanderWidth, (int)treeView.ItemHeight, treeView, bindingContext);
            }
            else
            {
                // Content width is the tree width less expander and indentation, in forms units;
                // Abs keeps it non-negative on narrow trees.
                var width = System.Math.Abs((contentWidth - (expanderWidth + treeNodeView.TreeViewItemInfo.Node.Level * treeView.Indentation)));
                // To get content view width and height
                return ViewExtension.ConvertFormsToNativeView(formsTreeView, formsView, width, (int)treeView.ItemHeight, treeView, bindingContext);
            }
        }

        /// <summary>
        /// To return the particular contentViewItem binding context.
        /// </summary>
        /// <param name="info">treeview item info</param>
        /// <returns>treeview item info</returns>
        internal object GetViewBindingContext(TreeViewItemInfoBase info)
        {
            var view = info.TreeView.FormsTreeView;
            if (view.ItemsSource != null)
            {
                // With ItemsSource and an Item context type the template is bound to the data
                // object; in every other case it gets the TreeViewNode itself.
                if (view.ItemTemplateContextType == ItemTemplateContextType.Node)
                    return info.Node;
                else
                    return info.Node.Content;
            }
            else
                return info.Node;
        }

		/// <summary>
		/// Refresh expander and content view.
		/// </summary>
		/// <param name="itemInfoBase">item information</param>
		/// <param name="treeView">To get tree view</param>
		/// <param name="expanderTemplate">Expander template of tree view</param>
		/// <param name="itemTemplate">content template of tree view</param>
		internal override void RefreshExpanderAndContentView(TreeViewItemInfoBase itemInfoBase, SfTreeView treeView, DataTemplate expanderTemplate, DataTemplate itemTemplate)
		{
			var view = itemInfoBase.TreeNodeView;
			if (view == null)
				return;
			var density = 1.0;
			density = treeView.Density;
			// All sizes here are in pixels; an ExpanderWidth of 40 at density 2.5 gives 100.
			var eWidth = (int)(treeView.ExpanderWidth * density);
			var height = (int)(treeView.ItemHeight * density);
			var contentWidth = treeView.FormsTreeView.Width * density;
			if (itemInfoBase.NeedToReloadExpanderView)
			{
				// The new expander goes back in at the old one's index so the child order of the
				// row stays the same.
				var index = view.IndexOfChild(view.ExpanderView);
				view.RemoveViewAt(index);
				var nativeView = this.CreateExpanderView(itemInfoBase);
				view.ExpanderView = nativeView;
				view.ExpanderView.SetMinimumHeight(height);
				view.ExpanderView.SetMinimumWidth(eWidth);
				view.ExpanderView.Measure(eWidth, height);

				var expanderPosition = treeView.ExpanderPosition;
				// In right-to-left layout the configured side is mirrored before the expander is
				// placed.
				if (treeView.LayoutDirection == LayoutDirection.Rtl)
					expanderPosition = expanderPosition == ExpanderPosition.Left ? ExpanderPosition.Right : ExpanderPosition.Left;
				if (expanderPosition == ExpanderPosition.Right)
					view.ExpanderView.Layout(view.Width - eWidth, 0, view.Width, height);
				else
					view.ExpanderView.Layout(0, 0, eWidth, height);
				view.AddView(view.ExpanderView, index);
				itemInfoBase.NeedToReloadExpanderView = false;
			}

			// Content is rebuilt only when flagged and when the row's template is not the
			// requested one.
			if (itemInfoBase.NeedToReloadContentView && view.ContentViewTemplate != itemTemplate)
			{
				// Measure invalidation is unhooked while children are swapped so the removal and
				// add do not trigger relayout midway.
				view.UnWireMeasureInvalidateEvent();
				view.ContentView.RemoveAllViews();

				var nativeView = CreateContentView(itemInfoBase);
				view.ContentView.AddView(nativeView);
				view.WireMeasureInvalidateEvent();
				// ArgumentException thrown when the contentWidth is computed as negative value.
				var width = System.Math.Abs((contentWidth - (eWidth + itemInfoBase.Node.Level * (treeView.Indentation * density))));
				for (var i = 0; i < view.ContentView.ChildCount; i++)
				{
					var child = view.ContentView.GetChildAt(i);
					child.SetMinimumHeight(height);
					child.SetMinimumWidth((int)width);
					child.Measure((int)width, height);
					child.Layout(0, 0, (int)width, height);
				}
				itemInfoBase.NeedToReloadContentView = false;
			}
		}
		/// <summary>
		/// To create expander view tree view item
		/// </summary>
		/// <param name="itemInfo">treeview item info</param>
		/// <returns>expander view</returns>
		protected override View CreateExpanderView(TreeViewItemInfoBase itemInfo)
        {
            var treeView = itemInfo.TreeView;
            // While a node is loading on demand, a progress indicator replaces the expander.
            if (itemInfo.Node.ShowExpanderAnimation)
                return TreeViewAdapter.CreateProgressIndicatorView(itemInfo);
            var view = CreateNativePlatformView(true, itemInfo) as View;
            if (view != null)
                return view;
            else
                return base.CreateExpanderView(itemInfo);
        }

        /// <summary>
        /// To create tree view item at content view
        /// </summary>
        /// <param name="itemInfo">treeview item info</param>
        /// <returns>content view</returns>
        protected override View CreateContentView(TreeViewItemInfoBase itemInfo)
        {
            var treeView = itemInfo.TreeView;
            var view = CreateNativePlatformView(false, itemInfo) as View;
            if (view != null)
            {
                return view;
            }
            else
                return base.CreateContentView(itemInfo);

        }

        /// <summary>
        /// To bind treeview item with respect to binding context 
        /// </summary>
        /// <param name="view">View of the treeview item</param>
        /// <param name="itemInfo">treeview item info</param>
        protected override void UpdateExpanderView(View view, TreeViewItemInfoBase itemInfo)
        {
            // Only parent nodes with a custom expander template are rebound; base then applies its
            // own expander updates.
            if (itemInfo.TreeView.FormsTreeView.ExpanderTemplate != null && itemInfo.Node.HasChildNodes)
            {
                var formsRenderer = view as IVisualElementRenderer;
                if (formsRenderer != null)
                {
                    formsRenderer.Element.BindingContext = GetViewBindingContext(itemInfo);
                }
            }
            base.UpdateExpanderView(view, itemInfo);
        }

        /// <summary>
        /// To bind treeview item with respect to binding context 
        /// </summary>
        ///  <param name="view">View of the treeview item</param>
        /// <param name="itemInfo">treeview item info</param>
        protected override void UpdateContentView(View view, TreeViewItemInfoBase itemInfo)
        {
            var treeView = itemInfo.TreeView.FormsTreeView;
            if (treeView.ItemTemplate != null)
            {
                var formsRenderer = view as IVisualElementRenderer;
                if (formsRenderer != null)
                {
                    formsRenderer.Element.BindingContext = GetViewBindingContext(itemInfo);
                }
            }
            // When ItemsSource is set, the template binding above is all that is done and the base
            // content update is skipped.
            if (treeView.ItemsSource == null)
                base.UpdateContentView(view, itemInfo);
        }
    }
}
