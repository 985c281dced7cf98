using MIDALIA.Core.Interfaces.Utils;
using MIDALIA.Forms.Controls.ViewCells;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace MIDALIA.Forms.Views.Checklists
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TaskTemplatesPage : ContentPage, IViewResizer
    {
        private DataTemplate CreateTaskItemTemplate()
        {
            return new DataTemplate(() =>
            {
                var cell = new GridItemTemplateViewCell();

                cell.SetBinding(GridItemTemplateViewCell.OkCommandProperty, new Binding("BindingContext.TaskOkCommand", source: Page));
                cell.SetBinding(GridItemTemplateViewCell.NotOkCommandProperty, new Binding("BindingContext.TaskNotOkCommand", source: Page));
                cell.SetBinding(GridItemTemplateViewCell.SkipCommandProperty, new Binding("BindingContext.TaskSkippedCommand", source: Page));
                cell.SetBinding(GridItemTemplateViewCell.ActionCommandProperty, new Binding("BindingContext.ActionCommand", source: Page));
                cell.SetBinding(GridItemTemplateViewCell.ScoreColorCalculatorProperty, new Binding("BindingContext.ScoreColorCalculator", source: Page));

                return cell;
            });
        }
    }
}
