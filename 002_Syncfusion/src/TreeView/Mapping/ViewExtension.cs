using Syncfusion.XForms.TreeView;
using Xamarin.Forms;
using Android.Views;
using View = Xamarin.Forms.View;

namespace Syncfusion.TreeView.Mapping
{
    /// <summary>
    /// Preserve keeps these members from being stripped by the linker.
    /// </summary>
    [Xamarin.Forms.Internals.Preserve(AllMembers = true)]
    internal static class ViewExtension
    {
        /// <summary>
        /// Convert forms view to native view
        /// </summary>
        /// <param name="formstreeview">forms treeview</param>
        /// <param name="view">form view</param>
        /// <param name="width">width of the view</param>
        /// <param name="height">height of the view</param>
        /// <param name="nativeView">native view providing the context</param>
        /// <param name="bindingContext">binding context of the view</param>
        /// <returns>native view</returns>
        internal static global::Android.Views.View ConvertFormsToNativeView(SfTreeView formstreeview, View view, double width, double height, global::Android.Views.View nativeView, object bindingContext)
        {
            var container = RendererHelper.GetNativeView(view, formstreeview, bindingContext, nativeView.Context);
            // Width and height are cut to whole numbers here, and the same integers are used for
            // both the forms measure and layout.
            var layoutParams = new ViewGroup.LayoutParams((int)width, (int)(height));
            view.Measure(layoutParams.Width, layoutParams.Height, MeasureFlags.None);
            // The forms view must be laid out at this size, or its renderer shows empty until the
            // next layout pass.
            view.Layout(new Rectangle(0, 0, layoutParams.Width, layoutParams.Height)); // - at forms side, view is layouted with width and height
            return container;
        }
    }
}
