using MIDALIA.Forms.Controls.ViewCells;
using Xamarin.Forms;

namespace MIDALIA.Forms.Views
{
    public partial class AuditSlidePage : ContentPage, Core.Interfaces.Utils.IViewResizer
    {
        private DataTemplate CreateTaskCardTemplate()
        {
            // The factory runs once per realized card, so each card gets fresh bindings.
            return new DataTemplate(() =>
            {
                var taskView = new TaskCarouselViewCell();

                // Binds against the page's BindingContext rather than the card's own, since each
                // card's context is its task item; the page's context carries the commands and
                // DeviceFormat.
                taskView.SetBinding(TaskCarouselViewCell.DetailCommandProperty, new Binding("BindingContext.DetailCommand", source: Page));
                taskView.SetBinding(TaskCarouselViewCell.PropertyCommandProperty, new Binding("BindingContext.OpenPopupCommand", source: Page));
                // Set once, not bound, so every card hides the extra info section.
                taskView.SetValue(TaskCarouselViewCell.IsExtraInfoVisibleProperty, false);
                // Card sizes follow DeviceFormat and update when the page's format changes.
                taskView.SetBinding(TaskCarouselViewCell.CardWidthProperty, new Binding("BindingContext.DeviceFormat.ItemWidth", source: Page));
                taskView.SetBinding(TaskCarouselViewCell.FullCardWidthProperty, new Binding("BindingContext.DeviceFormat.FullWidth", source: Page));
                taskView.SetBinding(TaskCarouselViewCell.CardPropertyWidthProperty, new Binding("BindingContext.DeviceFormat.PropertyWidth", source: Page));

                return taskView;
            });
        }
    }
}
