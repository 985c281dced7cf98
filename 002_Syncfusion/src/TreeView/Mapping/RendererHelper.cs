/*
 * Turns a Forms data template into a view and returns the Android view that renders it.
 * GetViewFromTemplate unwraps a ViewCell to its inner View. GetNativeView binds the Forms view,
 * reuses or creates its renderer, and attaches the view to the tree view.
 */
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Android.Content;
using View = Xamarin.Forms.View;

namespace Syncfusion.TreeView.Mapping
{
    [Xamarin.Forms.Internals.Preserve(AllMembers = true)]
    internal static class RendererHelper
    {
        /// <summary>
        /// Method to create view instance from data template
        /// </summary>
        /// <param name="template">data template</param>
        /// <returns>view</returns>
        internal static View GetViewFromTemplate(this DataTemplate template)
        {
            var content = template.CreateContent();
            // A template whose root is a ViewCell yields that cell's View; any other root is cast
            // to View, and the cast throws if the content is not a View.
            if (content is ViewCell)
            {
                return (content as ViewCell).View;
            }
            return (View)content;
        }

        /// <summary>
        /// Gets the native view from the corresponding xamarin forms view
        /// </summary>
        internal static global::Android.Views.View GetNativeView(View formsView, Syncfusion.XForms.TreeView.SfTreeView parent, object bindingContext, Context androidContext)
        {
            if (formsView == null)
            {
                return null;
            }

            // The binding context is assigned directly only when it differs from the tree view's
            // own; SetInheritedBindingContext below applies it in either case.
            if (parent.BindingContext != bindingContext)
            {
                formsView.BindingContext = bindingContext;
            }

            var nativeView = Platform.GetRenderer(formsView);
            // A renderer already registered on the Forms view is reused; otherwise one is created
            // with the given Android context and stored on the view, so the next call for the same
            // view finds it.
            if (nativeView == null)
            {
                nativeView = Platform.CreateRendererWithContext(formsView, androidContext);
                Platform.SetRenderer(formsView, nativeView);
            }

            formsView.Parent = parent;
            BindableObject.SetInheritedBindingContext(formsView, bindingContext);
            return nativeView as global::Android.Views.View;
        }
    }
}
