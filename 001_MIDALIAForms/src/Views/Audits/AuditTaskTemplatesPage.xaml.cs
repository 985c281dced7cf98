using MIDALIA.Forms.Controls.ViewCells;
using Xamarin.Forms;

namespace MIDALIA.Forms.Views.Audits
{
    public partial class AuditTaskTemplatesPage : ContentPage
    {
        /// <summary>
        /// Each cell's command and score bindings use the page, not the cell, as source, so they
        /// resolve against the page's view model rather than the item the cell displays.
        /// </summary>
        private GridItemTemplateViewCell CreateGridItemTemplateViewCell()
        {
            // The page is looked up by its XAML name; if that name isn't registered, the bindings
            // end up with a null source and won't resolve.
            object page = this.FindByName("Page");
            var viewCell = new GridItemTemplateViewCell();

            viewCell.SetBinding(GridItemTemplateViewCell.OkCommandProperty,
                new Binding("BindingContext.TaskOkCommand", source: page));
            viewCell.SetBinding(GridItemTemplateViewCell.SkipCommandProperty,
                new Binding("BindingContext.TaskSkippedCommand", source: page));
            viewCell.SetBinding(GridItemTemplateViewCell.NotOkCommandProperty,
                new Binding("BindingContext.TaskNotOkCommand", source: page));
            viewCell.SetBinding(GridItemTemplateViewCell.ActionCommandProperty,
                new Binding("BindingContext.ActionCommand", source: page));
            viewCell.SetBinding(GridItemTemplateViewCell.OpenScorePopupProperty,
                new Binding("BindingContext.OpenScoreCommand", source: page));
            // A null converter passes ScoreType through unchanged, so the page or application
            // resources need to define this key.
            viewCell.SetBinding(GridItemTemplateViewCell.IsScoreButtonVisibleProperty,
                new Binding("BindingContext.ScoreType",
                    converter: (IValueConverter)FindResource("ScoreTypeVisibilityConverter"),
                    source: page));
            viewCell.SetBinding(GridItemTemplateViewCell.ScoreColorCalculatorProperty,
                new Binding("BindingContext.ColorCalculator", source: page));

            return viewCell;
        }

        /// <summary>
        /// Page resources are checked before application resources, so a page-level key overrides
        /// an application-level key with the same name.
        /// </summary>
        private object FindResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out object value))
                return value;

            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;

            return null;
        }
    }
}
