using Xamarin.Forms;
using System;
using Syncfusion.Android.TreeView;
using Xamarin.Forms.Platform.Android;
using Android.Widget;
using Android.Views;
namespace Syncfusion.TreeView.Mapping
{
    /// <summary>
    /// Preserve with AllMembers keeps every member of this helper when the linker strips unused
    /// code, since callers reach it from the native tree view.
    /// </summary>
    [Xamarin.Forms.Internals.Preserve(AllMembers = true)]
    internal static class CodeSharingHelper
    {
        /// <summary>
        /// Extension method to convert the forms color to platform color
        /// </summary>
        /// <param name="color">forms color</param>
        /// <returns>Platform color</returns>
        internal static global::Android.Graphics.Color GetNativePlatformColor(this Xamarin.Forms.Color color)
        {
            return color.ToAndroid();
        }
        /// <summary>
        /// To calculate treeview item height for both native and forms content view
        /// </summary>
        /// <param name="elementRenderer">elementRenderer</param>
        /// <param name="width">view width</param>
        /// <param name="height">view height</param>
        internal static void UpdateTemplateLayout(object elementRenderer, double width, double height)
        {
            var element = elementRenderer as IVisualElementRenderer;
            if (element != null && element.Element != null)
            {
                // Lays the forms element out at the origin with the given size so its children get
                // real bounds before the row is measured.
                element.Element.Layout(new Rectangle(0, 0, width, height));
            }
        }
        /// <summary>
        /// To get auto row fit height for forms content view
        /// </summary>
        /// <param name="itemInfo">treeview item info</param>
        /// <param name="treeView">treeview</param>
        /// <returns>height</returns>
        internal static double GetAutoFitRowHeight(TreeViewItemInfoBase itemInfo, SfTreeView treeView)
        {
            double height = 0;

            // An item with no node view, content view or tree view yet gets height 0, which leaves
            // the row height to the caller.
            if (itemInfo.TreeNodeView == null || itemInfo.TreeNodeView.ContentView == null || itemInfo.TreeView == null)
            {
                return height;
            }

            SfTreeView view = itemInfo.TreeView as SfTreeView;
            Rectangle bounds = view.FormsTreeView.Bounds;

            // Space taken left of the content, in forms units: with Level 2, Indentation 40 and
            // ExpanderWidth 40 it is 2*40+40 = 120.
            var contentWidth = itemInfo.Node.Level * view.Indentation + view.ExpanderWidth;

            if (itemInfo.TreeNodeView.ContentView.GetChildAt(0) is IVisualElementRenderer)
            {
                var formsView = itemInfo.TreeNodeView.ContentView.GetChildAt(0) as IVisualElementRenderer;

                // A renderer whose element is gone cannot be measured, so the height stays 0.
                if (formsView.Element == null)
                {
                    return height;
                }

                // Width is capped to the tree width minus indentation and expander, and height is
                // left unbounded so the template reports its natural height.
                Size maxSize = new Size(System.Math.Round(bounds.Width) - contentWidth, double.PositiveInfinity);
                // Forms measures in device-independent units, so the request is scaled by Density
                // into pixels; a 50 unit request at density 2 gives 100.
                height = formsView.Element.Measure(maxSize.Width, maxSize.Height, MeasureFlags.IncludeMargins).Request.Height * view.Density;
            }
            else
            {
                // A non-forms child is measured as a native TextView; the width passed here is
                // still in forms units and is converted below.
                height = CalculateNativeViewHeight(itemInfo.TreeNodeView.ContentView.GetChildAt(0), bounds.Width - contentWidth, treeView);
            }
            return height;
        }

        /// <summary>
        /// To  calculate height for native view
        /// </summary>
        /// <param name="nativeView">native view</param>
        /// <param name="contentWidth">content view width</param>
        /// <param name="treeView">treeView</param>
        /// <returns>height</returns>
        private static double CalculateNativeViewHeight(object nativeView, double contentWidth, SfTreeView treeView)
        {
            double height = 0;
            // Converts the available width to pixels for the AtMost spec; 300 units at density 3
            // gives 900.
            height = contentWidth * treeView.Density;
            (nativeView as TextView).SetSingleLine(false);
            (nativeView as TextView).Measure(global::Android.Views.View.MeasureSpec.MakeMeasureSpec((int)height, MeasureSpecMode.AtMost), global::Android.Views.View.MeasureSpec.MakeMeasureSpec(0, MeasureSpecMode.Unspecified));
            // The result is already in pixels, and the row grows with the number of wrapped lines
            // because single-line mode was turned off.
            return (nativeView as TextView).MeasuredHeight;
        }
    }
}
