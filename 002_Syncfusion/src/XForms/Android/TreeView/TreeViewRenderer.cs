/*
 * Renders the Forms SfTreeView with the Android SfTreeView. OnElementChanged builds a native tree
 * view for each new element, copies the Forms properties onto it, gives it a FormsTreeViewAdapter
 * and sets it as the native control. After that, OnElementPropertyChanged forwards changes one
 * property at a time by name. Template changes reset cached item views and force a relayout
 * instead of copying a value. MaterialTreeViewRenderer differs only in the visual it writes back
 * to the element, and the second ExportRenderer attribute selects it for elements using the
 * Material visual.
 */
using Syncfusion.Android.TreeView.Control.Helpers;
using Syncfusion.TreeView.Mapping;
using System.ComponentModel;
using Xamarin.Forms.Platform.Android;
using Xamarin.Forms;

[assembly: ExportRenderer(typeof(Syncfusion.XForms.TreeView.SfTreeView), typeof(Syncfusion.XForms.Android.TreeView.TreeViewRenderer))]
[assembly: ExportRenderer(typeof(Syncfusion.XForms.TreeView.SfTreeView), typeof(Syncfusion.XForms.Android.TreeView.MaterialTreeViewRenderer), new[] { typeof(VisualMarker.MaterialVisual) })]
namespace Syncfusion.XForms.Android.TreeView
{
    /// <summary>
    /// TreeView renderer class
    /// </summary>
    [Xamarin.Forms.Internals.Preserve(AllMembers = true)]
    public class TreeViewRenderer : ViewRenderer<Syncfusion.XForms.TreeView.SfTreeView, Syncfusion.Android.TreeView.SfTreeView>
    {
        /// <summary>
        /// Visual written into the element's ActualVisual at the start of OnElementChanged;
        /// MaterialTreeViewRenderer replaces it with the Material marker in its constructor.
        /// </summary>
        protected IVisual actualVisual = VisualMarker.Default;

        /// <summary>
        /// TreeView constructor
        /// </summary>
        /// <param name="context">context</param>
        public TreeViewRenderer(global::Android.Content.Context context) : base(context)
        {
        }

        /// <summary>
        /// Method to initialize native treeview
        /// </summary>
        /// <returns>native treeview instance</returns>
        internal static Syncfusion.Android.TreeView.SfTreeView GetNativeTreeView(Syncfusion.XForms.TreeView.SfTreeView formsTreeView, global::Android.Content.Context view)
        {
            // The native view keeps a reference to the Forms element, which FormsTreeViewAdapter
            // reads for the width, templates, ItemsSource and ItemTemplateContextType.
            return new Syncfusion.Android.TreeView.SfTreeView(view) { FormsTreeView = formsTreeView };
        }
        /// <summary>
        /// Method to update changes in formstreeview to native treeview
        /// </summary>
        /// <param name="nativeTreeView">native treeview instance</param>
        internal void UpdateFormsPropertiesToNativeView(ref Syncfusion.Android.TreeView.SfTreeView nativeTreeView)
        {
            // Copies the Forms state in one pass when a new element arrives; later changes reach
            // the control individually through OnElementPropertyChanged.
            var nativeView = nativeTreeView;
            nativeView.ActualVisual = Element.ActualVisual;
            nativeView.ItemHeight = Element.ItemHeight;
            nativeView.AutoExpandMode = Element.AutoExpandMode;
            nativeView.NodePopulationMode = Element.NodePopulationMode;
            nativeView.Indentation = Element.Indentation;
            nativeView.ExpanderWidth = Element.ExpanderWidth;
            nativeView.ChildPropertyName = Element.ChildPropertyName;
            nativeView.HierarchyPropertyDescriptors = Element.HierarchyPropertyDescriptors;
            nativeView.NotificationSubscriptionMode = Element.NotificationSubscriptionMode;
            nativeView.AutomationId = Element.AutomationId;
            nativeView.ItemsSource = Element.ItemsSource;
            // Nodes are copied only when ItemsSource is null; when a source is set, only
            // ItemsSource is passed on.
            if (Element.ItemsSource == null)
                nativeView.Nodes = Element.Nodes;
            nativeView.SelectionGesture = Element.SelectionGesture;
            nativeView.FullRowSelect = Element.FullRowSelect;
            nativeView.SelectionMode = Element.SelectionMode;
            // The selection assignments below run between setting and clearing IsInSelection; both
            // flag steps are skipped when there is no SelectionController.
            if (nativeView.SelectionController != null)
                nativeView.SelectionController.IsInSelection = true;
            nativeView.SelectedItem = Element.SelectedItem;
            // CurrentItem is copied unless SelectedItem is non-null and equals the Forms
            // CurrentItem. Example: with SelectedItem A and CurrentItem A the copy is skipped;
            // with SelectedItem A and CurrentItem B, B is copied.
            if (nativeView.SelectedItem == null || nativeView.SelectedItem != Element.CurrentItem)
                nativeView.CurrentItem = Element.CurrentItem;
            // SelectedItems is copied when either single item is null or the Forms collection has
            // entries. It is skipped only when both single items are set and the collection is
            // empty.
            if (nativeView.SelectedItem == null || nativeView.CurrentItem == null || Element.SelectedItems.Count > 0)
                nativeView.SelectedItems = Element.SelectedItems;
            // Runs once, after SelectedItem, CurrentItem and SelectedItems are all in place, and
            // before the IsInSelection flag is cleared.
            nativeView.RefreshSelection();
            if (nativeView.SelectionController != null)
                nativeView.SelectionController.IsInSelection = false;
            // Forms colors go through the GetNativePlatformColor extension, which calls ToAndroid;
            // the same conversion is used in the property-change handler.
            nativeView.SelectionBackgroundColor = Element.SelectionBackgroundColor.GetNativePlatformColor();
            nativeView.SelectionForegroundColor = Element.SelectionForegroundColor.GetNativePlatformColor();
            nativeView.IsScrollBarVisible = Element.IsScrollBarVisible;
            nativeView.IsAnimationEnabled = Element.IsAnimationEnabled;
            nativeView.ExpandActionTarget = Element.ExpandActionTarget;
            nativeView.ContentForegroundColor = Element.ContentForegroundColor.GetNativePlatformColor();
            nativeView.ExpanderColor = Element.ExpanderColor.GetNativePlatformColor();
            nativeView.ExpanderPosition = Element.ExpanderPosition;
            nativeView.NodeSizeMode = Element.NodeSizeMode;
        }

        /// <summary>
        /// Event raised when renderer element changed
        /// </summary>
        /// <param name="e">element changed event args</param>
        protected override void OnElementChanged(Xamarin.Forms.Platform.Android.ElementChangedEventArgs<Syncfusion.XForms.TreeView.SfTreeView> e)
        {
            // This runs before the base handler and before UpdateFormsPropertiesToNativeView
            // copies Element.ActualVisual, so the native view receives this renderer's visual.
            if (this.Element != null)
            {
                Element.ActualVisual = actualVisual;
            }

            base.OnElementChanged(e);

            // With no event arguments there is no new element to build a control for.
            if (e == null)
            {
                return;
            }

            // Properties are copied before the adapter is attached. NativeObject gives the Forms
            // element a reference to the same native control that SetNativeControl installs.
            if (e.NewElement != null)
            {
                var nativeTreeView = GetNativeTreeView(e.NewElement, base.Context);
                UpdateFormsPropertiesToNativeView(ref nativeTreeView);
                nativeTreeView.Adapter = new FormsTreeViewAdapter();
                this.Element.NativeObject = nativeTreeView;
                this.SetNativeControl(nativeTreeView);
            }
        }

        /// <summary>
        /// Event raised when renderer element property changed
        /// </summary>
        /// <param name="sender">sender object</param>
        /// <param name="e">property changed event args</param>
        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The base handler runs first; the checks below then skip forwarding while either the
            // native control or the element is missing.
            base.OnElementPropertyChanged(sender, e);

            if (Control == null || Element == null || e == null)
            {
                return;
            }

            // Property names are matched as literal strings in an else-if chain, so a name that
            // matches no branch is ignored without any effect on the control.
            if (e.PropertyName == "ItemHeight")
            {
                Control.ItemHeight = Element.ItemHeight;
            }
            else if (e.PropertyName == "Indentation")
            {
                Control.Indentation = Element.Indentation;
            }
            else if (e.PropertyName == "ExpanderWidth")
            {
                Control.ExpanderWidth = Element.ExpanderWidth;
            }
            else if (e.PropertyName == "ChildPropertyName")
            {
                Control.ChildPropertyName = Element.ChildPropertyName;
            }
            else if (e.PropertyName == "HierarchyPropertyDescriptors")
            {
                Control.HierarchyPropertyDescriptors = Element.HierarchyPropertyDescriptors;
            }
            else if (e.PropertyName == "ItemsSource")
            {
                Control.ItemsSource = Element.ItemsSource;
            }
            else if (e.PropertyName == "Nodes")
            {
                Control.Nodes = Element.Nodes;
            }
            else if (e.PropertyName == "ItemTemplate")
            {
                // A template has no native property to copy. Instead the cached content views are
                // reset, and when the node container exists its layout is forced again.
                Control.LayoutManager.ResetContentViewItems();
                if (Control.TreeNodeContainer != null)
                {
					TreeViewHelper.InvalidateForceLayout(Control.TreeNodeContainer);
                }
            }
            else if (e.PropertyName == "ExpanderTemplate")
            {
                // Only the expander views are reset here; content views built from ItemTemplate
                // are left as they are.
                Control.LayoutManager.ResetExpanderViewItems();
                if (Control.TreeNodeContainer != null)
                {
					TreeViewHelper.InvalidateForceLayout(Control.TreeNodeContainer);
                }
            }
            else if (e.PropertyName == "SelectionGesture")
            {
                Control.SelectionGesture = Element.SelectionGesture;
            }
            else if (e.PropertyName == "FullRowSelect")
            {
                Control.FullRowSelect = Element.FullRowSelect;
            }
            else if (e.PropertyName == "SelectionMode")
            {
                Control.SelectionMode = Element.SelectionMode;
            }
            else if (e.PropertyName == "NotificationSubscriptionMode")
            {
                Control.NotificationSubscriptionMode = Element.NotificationSubscriptionMode;
            }
            else if (e.PropertyName == "SelectedItems")
            {
                Control.SelectedItems = Element.SelectedItems;
            }
            else if (e.PropertyName == "CurrentItem")
            {
                Control.CurrentItem = Element.CurrentItem;
            }
            else if (e.PropertyName == "SelectedItem")
            {
                Control.SelectedItem = Element.SelectedItem;
            }
            else if (e.PropertyName == "SelectionBackgroundColor")
            {
                Control.SelectionBackgroundColor = Element.SelectionBackgroundColor.GetNativePlatformColor();
            }
            else if (e.PropertyName == "SelectionForegroundColor")
            {
                Control.SelectionForegroundColor = Element.SelectionForegroundColor.GetNativePlatformColor();
            }
            else if (e.PropertyName == "AutoExpandMode")
            {
                Control.AutoExpandMode = Element.AutoExpandMode;
            }
            else if (e.PropertyName == "NodePopulationMode")
            {
                Control.NodePopulationMode = Element.NodePopulationMode;
            }
            else if (e.PropertyName == "ItemTemplateContextType")
            {
                // ItemTemplateContextType decides whether GetViewBindingContext hands templates
                // the node or its Content, so every item view is reset rather than only content or
                // expander views.
                Control.LayoutManager.ResetTreeViewItems();
                if (Control.TreeNodeContainer != null)
                {
					TreeViewHelper.InvalidateForceLayout(Control.TreeNodeContainer);
                }
            }
            else if (e.PropertyName == "IsScrollBarVisible")
            {
                Control.IsScrollBarVisible = Element.IsScrollBarVisible;
            }
            else if (e.PropertyName == "IsAnimationEnabled")
            {
                Control.IsAnimationEnabled = Element.IsAnimationEnabled;
            }
            else if (e.PropertyName == "ExpandActionTarget")
            {
                Control.ExpandActionTarget = Element.ExpandActionTarget;
            }
            else if (e.PropertyName == "ContentForegroundColor")
            {
                Control.ContentForegroundColor = Element.ContentForegroundColor.GetNativePlatformColor();
            }
            else if (e.PropertyName == "ExpanderColor")
            {
                Control.ExpanderColor = Element.ExpanderColor.GetNativePlatformColor();
            }
            else if(e.PropertyName == "CheckedItems")
            {
                // Checked items are pushed only when the control's View exists; the change is
                // dropped otherwise.
                if (Control.View != null)
                    Control.View.SetCheckedItems(Element.CheckedItems, true);
            }
            else if(e.PropertyName == "ExpanderPosition")
            {
                Control.ExpanderPosition = Element.ExpanderPosition;
            }
            else if(e.PropertyName == "NodeSizeMode")
            {
                Control.NodeSizeMode = Element.NodeSizeMode;
            }
            else if (e.PropertyName == "AutomationId")
            {
                Control.AutomationId = Element.AutomationId;
            }
        }

        /// <summary>
        /// With disposing false nothing runs, not even the base Dispose; with true the call goes
        /// straight to the base.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!disposing)
                return;
            base.Dispose(disposing);
        }

        protected override void OnLayout(bool changed, int left, int top, int right, int bottom)
        {
            // Layout is skipped until OnElementChanged has set a native control.
            if (Control == null)
                return;
            base.OnLayout(changed, left, top, right, bottom);
        }
    }

    /// <summary>
    /// Selected by the Material ExportRenderer attribute; its only difference from the base
    /// renderer is the visual written to the element.
    /// </summary>
    class MaterialTreeViewRenderer : TreeViewRenderer
    {
        public MaterialTreeViewRenderer(global::Android.Content.Context context) : base(context)
        {
            actualVisual = VisualMarker.Material;
        }
    }
}
