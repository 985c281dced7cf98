/*
 * Supplies the tree's rows to an Android RecyclerView from the root node collection of the tree's
 * view. Creating a holder builds a node view for the row's item info: an expander, which is a
 * progress bar while the node shows expander animation and an icon-font text view otherwise, next
 * to a content container holding a text view. Binding fills those views from the node at the bound
 * position. The adapter also provides the layout math that indents each row by its level, places
 * the expander on the correct side for RTL, and positions the Material effects view. Most builders
 * are virtual so custom expander and content views can replace the defaults.
 */
using System;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using Java.Lang;
using Syncfusion.Android.TreeView.Control.Helpers;
using Syncfusion.GridCommon.ScrollAxis;
using Syncfusion.TreeView.Engine;
using Syncfusion.XForms.Android.TreeView;
using Syncfusion.XForms.TreeView;
using Xamarin.Forms;
using Application = Android.App.Application;
using String = Java.Lang.String;
using View = Android.Views.View;

namespace Syncfusion.Android.TreeView
{
    /// <summary>
    /// Implements the tree view adapter.
    /// </summary>
    [Preserve(AllMembers = true)]
    public class TreeViewAdapter : AndroidX.RecyclerView.Widget.RecyclerView.Adapter
    {
        /// <summary>
        /// Gets or sets the tree view.
        /// </summary>
        public SfTreeView TreeView { get; internal set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="TreeViewAdapter"/> class.
        /// </summary>
        public TreeViewAdapter()
        {
        }

        /// <summary>
        /// Gets the item count.
        /// </summary>
        public override int ItemCount
        {
            get
            {
                // Reports no rows until a tree, its view and a root node are all attached.
                if ((this.TreeView == null) || (this.TreeView.View == null) || (this.TreeView.View.RootNode == null))
                {
                    return 0;
                }

                return this.TreeView.View.RootNode.Count;
            }
        }

        /// <summary>
        /// Called when [create view holder].
        /// </summary>
        /// <param name="treeViewItem">The tree view item.</param>
        /// <param name="viewType">Type of the view.</param>
        public override AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup treeViewItem, int viewType)
        {
            // The parent group passed in is expected to be a TreeViewItem; its item info receives
            // the new node view, which then becomes the holder's item view.
            var itempView = treeViewItem as TreeViewItem;
            TreeViewItemHolder viewHolder = new TreeViewItemHolder(treeViewItem);

            var itemInfo = itempView.TreeViewItemInfo;
            this.CreateTreeNodeView(itemInfo);

            viewHolder.AddChildView(itemInfo.TreeNodeView);
            return viewHolder;
        }

        /// <summary>
        /// Called when [bind view holder].
        /// </summary>
        /// <param name="itemView">The item view.</param>
        /// <param name="position">The position.</param>
        public override void OnBindViewHolder(AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder itemView, int position)
        {
            // The node view stored at creation is rebound to the node at this position, after its
            // content view is given the same item info.
            var treeNodeView = (itemView as TreeViewItemHolder).GetChildView();
            treeNodeView.ContentView.TreeViewItemInfo = treeNodeView.TreeViewItemInfo;
            this.UpdateTreeNodeView(this.TreeView.View.RootNode[position], treeNodeView);
        }

        internal static View CreateProgressIndicatorView(TreeViewItemInfoBase itemInfoBase)
        {
            var treeView = itemInfoBase.TreeView;
            View view = new global::Android.Widget.ProgressBar(itemInfoBase.Element.Context);
            // Padding of 7 density units on each side; e.g. Density 2 gives 14 px.
            int padding = (int)(7 * treeView.Density);
            view.SetPadding(padding, padding, padding, padding);
            return view;
        }

        internal static void UpdateExpanderVisibility(View view, bool hasChildNodes)
        {
            // Gone rather than Invisible, so leaf rows reserve no space for the expander.
            view.Visibility = hasChildNodes ? ViewStates.Visible : ViewStates.Gone;
        }

        internal virtual void CreateTreeNodeView(TreeViewItemInfoBase itemInfo)
        {
            itemInfo.TreeNodeView = new TreeNodeView(itemInfo.Element.Context);
            var treeNodeView = itemInfo.TreeNodeView;
            // The expander goes in at child index 0 and the content at 1;
            // RefreshExpanderAndContentView replaces the expander at the index it finds.
            treeNodeView.TreeViewItemInfo = itemInfo;

            treeNodeView.ExpanderView = itemInfo.Node.ShowExpanderAnimation ? CreateProgressIndicatorView(itemInfo) : CreateExpanderView(itemInfo);
            treeNodeView.ContentView = new ContentView(treeNodeView.Context);

            treeNodeView.ContentView.AddView(this.CreateContentView(itemInfo));

            treeNodeView.AddView(treeNodeView.ExpanderView, 0);
            treeNodeView.AddView(treeNodeView.ContentView, 1);
        }

        internal virtual void RefreshExpanderAndContentView(TreeViewItemInfoBase itemInfoBase, SfTreeView treeView, DataTemplate expanderTemplate, DataTemplate itemTemplate)
        {
            // Skipped when a full content reload is pending, since that reload rebuilds the row
            // anyway.
            if (itemInfoBase.NeedToReloadContentView)
                return;

            // Sizes in pixels; e.g. ExpanderWidth 32 and ItemHeight 40 at Density 2 give 64 × 80.
            int expanderWidth = (int)(treeView.ExpanderWidth * treeView.Density);
            int itemHeight = (int)(treeView.ItemHeight * treeView.Density);

            var treeNodeView = itemInfoBase.TreeNodeView;
            int index = treeNodeView.IndexOfChild(treeNodeView.ExpanderView);
            treeNodeView.RemoveViewAt(index);

            // The new expander is measured and laid out here, then inserted at the old expander's
            // index so the child order stays the same.
            treeNodeView.ExpanderView = itemInfoBase.Node.ShowExpanderAnimation ? CreateProgressIndicatorView(itemInfoBase) : CreateExpanderView(itemInfoBase);

            treeNodeView.ExpanderView.SetMinimumHeight(itemHeight);
            treeNodeView.ExpanderView.SetMinimumWidth(expanderWidth);

            treeNodeView.ExpanderView.Measure(expanderWidth, itemHeight);
            if (treeView.LayoutDirection == LayoutDirection.Rtl)
            {
                // In RTL the expander sits at the right edge; e.g. a 500 px row with a 64 px
                // expander spans 436 to 500.
                treeNodeView.ExpanderView.Layout(treeNodeView.Width - expanderWidth, 0, treeNodeView.Width, itemHeight);
            }
            else
            {
                treeNodeView.ExpanderView.Layout(0, 0, expanderWidth, itemHeight);
            }

            treeNodeView.AddView(treeNodeView.ExpanderView, index);
        }

        internal virtual int CreateExpanderImageId(TreeViewNode treeViewNode)
        {
            // Returns 0 for leaf nodes; UpdateExpanderView sets no image resource for 0.
            if (treeViewNode.HasChildNodes)
            {
                if (!treeViewNode.IsExpanded)
                    return Resource.Drawable.NodeCollapse;
                else
                    return Resource.Drawable.NodeExpand;
            }
            return 0;
        }

        internal virtual global::Android.Graphics.Drawables.Drawable CreateExpanderImageDrawable(TreeViewNode treeViewNode)
        {
            // Null makes UpdateExpanderView fall back to the resource id from
            // CreateExpanderImageId.
            return null;
        }

        internal void LayoutEffectsView(TreeViewItem treeViewItem)
        {
            // Indent in pixels = level × Indentation × Density; e.g. level 2, Indentation 40,
            // Density 2 gives 160.
            int paddingTotal = (int)(treeViewItem.TreeViewItemInfo.Node.Level * (TreeView.Indentation * TreeView.Density));
            // Child 1 is the effects view; with full-row select it covers the whole row, otherwise
            // it excludes the indent and the expander on whichever side they fall.
            if (this.TreeView.FullRowSelect)
                treeViewItem.GetChildAt(1).Layout(0, 0, treeViewItem.Width, treeViewItem.Height);
            else if (this.TreeView.ExpanderPosition == ExpanderPosition.Left && this.TreeView.LayoutDirection == LayoutDirection.Rtl)
                treeViewItem.GetChildAt(1).Layout(0, 0, treeViewItem.Width - (paddingTotal + (int)(this.TreeView.ExpanderWidth * TreeView.Density)), treeViewItem.Height);
            else if (this.TreeView.ExpanderPosition == ExpanderPosition.Right && this.TreeView.LayoutDirection == LayoutDirection.Rtl)
                treeViewItem.GetChildAt(1).Layout((int)(this.TreeView.ExpanderWidth * TreeView.Density), 0, treeViewItem.Width - paddingTotal, treeViewItem.Height);
            else if (this.TreeView.ExpanderPosition == ExpanderPosition.Left)
                treeViewItem.GetChildAt(1).Layout(paddingTotal + (int)(this.TreeView.ExpanderWidth * TreeView.Density), 0, treeViewItem.Width, treeViewItem.Height);
            else
                treeViewItem.GetChildAt(1).Layout(paddingTotal, 0, treeViewItem.Width - (int)(this.TreeView.ExpanderWidth * TreeView.Density), treeViewItem.Height);
        }

        internal virtual void LayoutTreeViewItem(TreeViewItem treeViewItem)
        {
            // Child 0 is indented from the start edge: from the left in LTR, from the right in
            // RTL.
            int paddingTotal = (int)(treeViewItem.TreeViewItemInfo.Node.Level * (TreeView.Indentation * TreeView.Density));
            if (TreeView.LayoutDirection == LayoutDirection.Rtl)
                treeViewItem.GetChildAt(0).Layout(0, 0, treeViewItem.Width - paddingTotal, treeViewItem.Height);
            else
                treeViewItem.GetChildAt(0).Layout(paddingTotal, 0, treeViewItem.Width, treeViewItem.Height);
            // The effects view is positioned only for the Material visual.
            if (TreeView.ActualVisual == VisualMarker.Material)
            {
                LayoutEffectsView(treeViewItem);
            }
        }

        protected virtual View CreateExpanderView(TreeViewItemInfoBase itemInfo)
        {
            Typeface iconTypeFace = Typeface.Default;
            // The icon font is loaded only outside edit mode; in edit mode UpdateExpanderView uses
            // plain "+" and "-" text instead of icon glyphs.
            if (!TreeView.IsInEditMode)
            {
                iconTypeFace = Typeface.CreateFromAsset(Application.Context.Assets, @"Treeview_ExpanderIcon.ttf");
            }

            TextView expanderView = new TextView(itemInfo.Element.Context);
            // Initial grey; UpdateExpanderView later applies ExpanderColor.
            expanderView.SetTextColor(global::Android.Graphics.Color.ParseColor("#767676"));
            expanderView.TextAlignment = global::Android.Views.TextAlignment.Center;
            expanderView.Gravity = GravityFlags.Center;
            expanderView.Typeface = iconTypeFace;
            return expanderView;
        }

        protected virtual View CreateContentView(TreeViewItemInfoBase itemInfo)
        {
            Typeface typeFace = Typeface.Default;
            bool isRtl = itemInfo.TreeView.LayoutDirection == LayoutDirection.Rtl;
            TextView textView = new TextView(itemInfo.Element.Context)
            {
                LayoutDirection = isRtl ? LayoutDirection.Rtl : LayoutDirection.Ltr,
                TextDirection = isRtl ? TextDirection.Rtl : TextDirection.Ltr,
                Gravity = GravityFlags.CenterVertical,
                TextSize = 16,
                Typeface = typeFace
            };

            // A 5-unit gap sits on the side next to the expander, which depends on the layout
            // direction.
            if (!isRtl)
                textView.SetPadding((int)(5 * this.TreeView.Density), 0, 0, 0);
            else
                textView.SetPadding(0, 0, (int)(5 * this.TreeView.Density), 0);

            return textView;
        }

        protected virtual void UpdateExpanderView(View view, TreeViewItemInfoBase itemInfo)
        {
            TextView textView = view as TextView;
            ImageView imageView = view as ImageView;
            var expanderPosition = this.TreeView.ExpanderPosition;
            if (textView != null)
            {
                if (itemInfo.Node.HasChildNodes)
                {
                    if (this.TreeView.LayoutDirection == LayoutDirection.Rtl)
                    {
                        // RTL mirrors the expander's side, so the collapsed glyph is chosen for
                        // the side it actually appears on.
                        expanderPosition = expanderPosition == ExpanderPosition.Left ? ExpanderPosition.Right : ExpanderPosition.Left;
                    }
                    if (this.TreeView.IsInEditMode)
                        textView.Text = (itemInfo.Node.IsExpanded) ? "-" : "+";
                    else if (expanderPosition == ExpanderPosition.Right)
                        textView.Text = (itemInfo.Node.IsExpanded) ? "\uE705" : "\uE706";
                    else
                        textView.Text = (itemInfo.Node.IsExpanded) ? "\uE705" : "\uE703";
                }
                textView.SetTextColor(this.TreeView.ExpanderColor);
            }
            else if (imageView != null)
            {
                // A custom drawable takes precedence over the built-in expand/collapse resources.
                var drawable = this.CreateExpanderImageDrawable(itemInfo.Node);
                if (drawable != null)
                {
                    imageView.SetImageDrawable(drawable);
                }
                else
                {
                    int resourceId = this.CreateExpanderImageId(itemInfo.Node);
                    if (resourceId != 0)
                    {
                        imageView.SetImageResource(resourceId);
                    }
                }
            }
        }

        protected virtual void UpdateContentView(View view, TreeViewItemInfoBase itemInfo)
        {
            TextView textView = view as TextView;

            if (textView != null)
            {
                // Shows the node content's string form; the foreground is left alone for selected
                // items so their current color is kept.
                textView.Text = itemInfo.Node.Content.ToString();
                if (!itemInfo.IsSelectedItem)
                    textView.SetTextColor(this.TreeView.ContentForegroundColor);
            }
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        /// <param name="disposing"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.</param>
		protected override void Dispose(bool disposing)
        {
            // Only explicit disposal releases the tree reference.
            if (!disposing)
                return;
            this.TreeView = null;
        }

        private void UpdateTreeNodeView(TreeViewNode treeViewNode, TreeNodeView treeNodeView)
        {
            // Rows whose node or content is null keep whatever the view last showed.
            if (treeViewNode == null || treeViewNode.Content == null)
                return;

            // Expander visibility, glyph and content text are taken from the node held by the
            // view's item info.
            UpdateExpanderVisibility(treeNodeView.ExpanderView, treeNodeView.TreeViewItemInfo.Node.HasChildNodes);
            this.UpdateExpanderView(treeNodeView.ExpanderView, treeNodeView.TreeViewItemInfo);
            this.UpdateContentView(treeNodeView.ContentView.GetChildAt(0), treeNodeView.TreeViewItemInfo);
        }
    }
}
