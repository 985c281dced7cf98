using System;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Syncfusion.TreeView.Mapping;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace Syncfusion.Android.TreeView
{
    /// <summary>
    /// Represents the Nodeview.
    /// </summary>
    [global::Android.Runtime.PreserveAttribute(AllMembers = true)]
    public class TreeNodeView : ContentView
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="TreeNodeView"/> class.
        /// </summary>
        /// <param name="context">The accessing app resource.</param>
        public TreeNodeView(Context context) : base(context)
        {

        }
        #endregion

        #region Property
        /// <summary>
        /// Get or Sets the Expanderview.
        /// </summary>
        public virtual global::Android.Views.View ExpanderView { get; set; }

        /// <summary>
        /// Gets or sets the <see cref="ContentView"/> property.
        /// </summary>
        public virtual ContentView ContentView { get; set; }

        /// <summary>
        /// Template last used to build the expander, kept for comparison when templates refresh.
        /// </summary>
        internal DataTemplate ExpanderTemplate { get; set; }

        internal DataTemplate ContentViewTemplate { get; set; }

        #endregion

        #region Internal Methods
        /// <summary>
        /// Updates the text color in content view.
        /// </summary>
        /// <param name="isSelected">The value that indicates whether Item is selected or not.</param>
        internal void UpdateTextColor(bool isSelected)
        {
            // Only a plain TextView as first content child gets selection text colours; templated
            // content is left unchanged.
            var highlightControl = this.ContentView.GetChildAt(0) as TextView;            
            if (highlightControl == null)
                return;

            if (isSelected)
            {
                highlightControl.SetTextColor(this.TreeViewItemInfo.TreeView.SelectionForegroundColor);
            }
            else
            {
                highlightControl.SetTextColor(this.TreeViewItemInfo.TreeView.ContentForegroundColor);
            }
        }

        /// <summary>
        /// Invoked when forms view measure invalidated.
        /// </summary>
        /// <param name="sender">The object.</param>
        /// <param name="e">The EventArgs.</param>
        internal void FormsView_MeasureInvalidated(object sender, EventArgs e)
        {
            if (this.TreeViewItemInfo == null)
                return;

            // Every link may already be torn down or not yet loaded, so each is checked before
            // resizing.
            var TreeView = this.TreeViewItemInfo.TreeView;
            if (TreeView == null ||
                TreeView.LayoutManager == null ||
                !TreeView.IsViewLoaded ||
                this.ContentView == null ||
                !TreeView.CanQueryNodeSize())
                return;

            //// Added Image view measureinvalidated because Image in AutoFit mode returns size (0,0) if the image source is null.
            //// This issue occuring while using templates and using image source value from bindings.
            if (this.ContentView.GetChildAt(0) is IVisualElementRenderer)
            {
                // Only renderer-backed Forms content triggers a size update; native child views
                // are sized by the layout pass.
                TreeView.LayoutManager.UpdateTreeViewItemSize(this.TreeViewItemInfo);
            }
        }

        internal void WireMeasureInvalidateEvent()
        {
            // The handler is attached only in Measure mode, and UnWire checks the same mode so
            // attach and detach stay paired.
            if (this.TreeViewItemInfo.TreeView.NodeSizeMode == XForms.TreeView.NodeSizeMode.Dynamic)
            {
                var contentView = this.ContentView.GetChildAt(0) as IVisualElementRenderer;      
                if (contentView == null)
                    return;

                contentView.Element.MeasureInvalidated += FormsView_MeasureInvalidated;
            }
        }

        internal void UnWireMeasureInvalidateEvent()
        {
            if (this.TreeViewItemInfo.TreeView.NodeSizeMode == XForms.TreeView.NodeSizeMode.Dynamic)
            {
                var contentView = this.ContentView.GetChildAt(0) as IVisualElementRenderer;
                if (contentView == null)
                    return;

                contentView.Element.MeasureInvalidated -= FormsView_MeasureInvalidated;
            }
        }
        #endregion        

        #region Abstraction methods
        /// <summary>
        /// Occurs when the size change.
        /// </summary>
        /// <param name="width">The width of the view.</param>
        /// <param name="height">The height of the view.</param>
        /// <param name="oldwidth">The old width of the view.</param>
        /// <param name="oldheight">The old height of the view.</param>
        protected override void OnSizeChanged(int width, int height, int oldwidth, int oldheight)
        {
            this.UpdateSizeChanged(width, height);
            // Children are resized from the new size before the base handling runs.
            base.OnSizeChanged(width, height, oldwidth, oldheight);
        }

      
        /// <summary>
        /// Occurs when on measure used to measure the y axis view.
        /// </summary>
        /// <param name="widthMeasureSpec">The width measure spec.</param>
        /// <param name="heightMeasureSpec">The height measure spec.</param>
        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            base.OnMeasure(widthMeasureSpec, heightMeasureSpec);
            var sfTreeView = this.TreeViewItemInfo.TreeView;
            // ExpanderWidth is in dp; multiplying by density gives pixels. Example: 32 dp at
            // density 3 is 96 px.
            int expanderWidth = (int)(sfTreeView.ExpanderWidth * sfTreeView.Density);
            // The raw measure spec is used as a width in pixels here; the content gets what
            // remains after the expander.
            int width = widthMeasureSpec - expanderWidth;
            int count = this.ChildCount;
            for (int i = 0; i < count; i++)
            {
                global::Android.Views.View child = GetChildAt(i);
                if (child == this.ExpanderView)
                {
                    child.SetMinimumHeight(heightMeasureSpec);
                    child.SetMinimumWidth(expanderWidth);
                    child.Measure(expanderWidth, heightMeasureSpec);
                    continue;
                }

                child.SetMinimumHeight(heightMeasureSpec);
                child.SetMinimumWidth(width);
                child.Measure(width, heightMeasureSpec);
            }
        }


        /// <summary>
        /// Occurs when the layout is changed to reposition the children.
        /// </summary>
        /// <param name="changed">The change indicator.</param>
        /// <param name="left">The left position row.</param>
        /// <param name="top">The top position row.</param>
        /// <param name="right">The right position row</param>
        /// <param name="bottom">the bottom position row.</param>
        protected override void OnLayout(bool changed, int left, int top, int right, int bottom)
        {
            var sfTreeView = this.TreeViewItemInfo.TreeView;
            int expanderWidth = (int)(sfTreeView.ExpanderWidth * sfTreeView.Density);

            // Forms templates are laid out in dp, so pixel sizes are divided back by density.
            Syncfusion.TreeView.Mapping.CodeSharingHelper.UpdateTemplateLayout(this.ExpanderView,
                                                                               expanderWidth / sfTreeView.Density, bottom / sfTreeView.Density);
            Syncfusion.TreeView.Mapping.CodeSharingHelper.UpdateTemplateLayout(this.ContentView.GetChildAt(0),
                                                                              (this.Width - expanderWidth) / sfTreeView.Density, bottom / sfTreeView.Density);

            var isRtl = sfTreeView.LayoutDirection == LayoutDirection.Rtl;
            var expanderPosition = sfTreeView.ExpanderPosition;
            // Mirrored in right-to-left layout so the expander stays on the leading or trailing
            // side as configured.
            if (isRtl)
            {
                expanderPosition = expanderPosition == XForms.TreeView.ExpanderPosition.Left ? XForms.TreeView.ExpanderPosition.Right :
                    XForms.TreeView.ExpanderPosition.Left;
            }

            if (expanderPosition == XForms.TreeView.ExpanderPosition.Right)
            {
                for (int i = 0; i < this.ChildCount; i++)
                {
                    var childView = this.GetChildAt(i);
                    if (childView == this.ExpanderView)
                    {
                        childView.Layout(this.Width - expanderWidth, 0, this.Width, bottom);
                        continue;
                    }
                    else if (childView == this.ContentView)
                    {
                        childView.Layout(0, 0, this.Width - expanderWidth, bottom);
                        continue;
                    }

                    // Other children end two expander widths in from the right edge.
                    childView.Layout(0, 0, this.Width - (2 * expanderWidth), bottom);
                }
            }
            else
            {
                for (int i = 0; i < this.ChildCount; i++)
                {
                    var childView = this.GetChildAt(i);
                    if (childView == this.ExpanderView)
                    {
                        childView.Layout(0, 0, expanderWidth, bottom);
                        continue;
                    }
                    else if (childView == this.ContentView)
                    {
                        childView.Layout(expanderWidth, 0, this.Width, bottom);
                        continue;
                    }

                    // Other children start two expander widths in from the left edge.
                    childView.Layout(2 * expanderWidth, 0, this.Width, bottom);
                }
            }
        }        
        
        /// <summary>
        /// Disposes the unmanage resource
        /// </summary>
        /// <param name="disposing">The value that indicates whether disposing the unmanaged resource or not.</param>
        protected override void Dispose(bool disposing)
        {
            if (!disposing)
                return;

            if (this.ExpanderView != null)
            {
                this.ExpanderView.Dispose();
                this.ExpanderView = null;
            }

            if (this.ContentView != null)
            {
                // The measure-invalidated handler is detached before the content is disposed so
                // the Forms element no longer references this view.
                this.TreeViewItemInfo.TreeNodeView.UnWireMeasureInvalidateEvent();
                this.ContentView.Dispose();
                this.ContentView = null;
            }

            this.TreeViewItemInfo = null;
            this.ExpanderTemplate = null;
            this.ContentViewTemplate = null;

            base.Dispose(disposing);
        }
        #endregion

        #region Handling Methods         
              
        /// <summary>
        /// Keeps the expander at its fixed width and gives the rest to the content. Abs keeps the
        /// width non-negative when the row is narrower than the expander.
        /// </summary>
        private void UpdateSizeChanged(int width, int height)
        {
            var sfTreeView = this.TreeViewItemInfo.TreeView;
            int expanderWidth = (int)(sfTreeView.ExpanderWidth * sfTreeView.Density);
            int contentWidth = System.Math.Abs(width - expanderWidth);
            this.ContentView.SetMinimumHeight(height);
            this.ContentView.SetMinimumWidth(contentWidth);
            this.ExpanderView.SetMinimumHeight(height);
            this.ExpanderView.SetMinimumWidth(expanderWidth);
            this.ExpanderView.Measure(expanderWidth, height);
            this.ContentView.Measure(contentWidth, height);
        }
        #endregion
    }
}
