/*
 * Builds the audit slide page's views in code: a carousel whose task cards come from a factory
 * template, and a sign button card. The cards and the button bind commands and widths through
 * paths that start with BindingContext on a page-level source. They therefore read the page's view
 * model instead of the single task an item is bound to. Button captions are looked up from
 * translation keys once, when the page is built.
 */
using MIDALIA.Forms.Controls.ViewCells;
using Xamarin.Forms;
using MIDALIA.Core.Interfaces.Utils;
using MIDALIA.Forms.Classes;
using Xamarin.Forms.Xaml;

namespace MIDALIA.Forms.Views
{
    public partial class AuditSlidePage : ContentPage, Core.Interfaces.Utils.IViewResizer
    {
        public AuditSlidePage()
        {
            // InitializeComponent must run first, because CoverFlow and SignCard are elements
            // named in XAML and are only assigned by this call.
            InitializeComponent();
            CoverFlow.ItemTemplate = CreateTaskCardTemplate();
            // The cast is needed because LoadDataTemplate returns object, while Content takes a
            // View.
            SignCard.Content = (View)LoadDataTemplate();
        }

        private DataTemplate CreateTaskCardTemplate()
        {
            // The factory runs once per displayed item, so each task gets its own cell with its
            // own bindings.
            return new DataTemplate(() =>
            {
                var taskView = new TaskCarouselViewCell();

                // The source is set explicitly because each cell's own BindingContext is its task
                // item, while these commands sit on the BindingContext of the element named Page.
                taskView.SetBinding(TaskCarouselViewCell.DetailCommandProperty, new Binding("BindingContext.DetailCommand", source: Page));
                taskView.SetBinding(TaskCarouselViewCell.PropertyCommandProperty, new Binding("BindingContext.OpenPopupCommand", source: Page));
                // This is a fixed value, not a binding, so extra info stays hidden on every card.
                taskView.SetValue(TaskCarouselViewCell.IsExtraInfoVisibleProperty, false);
                taskView.SetBinding(TaskCarouselViewCell.CardWidthProperty, new Binding("BindingContext.DeviceFormat.ItemWidth", source: Page));
                taskView.SetBinding(TaskCarouselViewCell.FullCardWidthProperty, new Binding("BindingContext.DeviceFormat.FullWidth", source: Page));
                taskView.SetBinding(TaskCarouselViewCell.CardPropertyWidthProperty, new Binding("BindingContext.DeviceFormat.PropertyWidth", source: Page));

                return taskView;
            });
        }

        /// <summary>
        /// Load the signature datatemplate
        /// </summary>
        /// <returns></returns>
        private object LoadDataTemplate()
        {
            var signButton = new SignButtonTemplate
            {
                HeightRequest = 500,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };

            // The width follows the same ItemWidth as the task cards.
            signButton.SetBinding(VisualElement.WidthRequestProperty, new Binding("BindingContext.DeviceFormat.ItemWidth", source: this));
            signButton.SetBinding(SignButtonTemplate.SignCommandProperty, new Binding("BindingContext.SignCommand", source: this));
            signButton.SetBinding(SignButtonTemplate.IsSignatureRequiredProperty, new Binding("BindingContext.IsSignatureRequired", source: this));

            signButton.TextHorizontalOption = LayoutOptions.Center;
            signButton.FontSize = 30;

            signButton.SetBinding(SignButtonTemplate.TasksDoneProperty, new Binding("BindingContext.OpenFields.TasksDone", source: this));

            signButton.CompleteText = TranslateText("COMPLETE_AUDIT_BUTTON_TEXT");
            signButton.SignText = TranslateText("AUDIT_TASKS_SIGN_TEXT");

            return signButton;
        }

        /// <summary>
        /// Translate the given key with the translate extension
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        private static string TranslateText(string key)
        {
            IMarkupExtension extension = new TranslateExtension { Text = key };
            // Null is passed as the service provider, and the result is cast to string.
            return (string)extension.ProvideValue(null);
        }
    }
}
