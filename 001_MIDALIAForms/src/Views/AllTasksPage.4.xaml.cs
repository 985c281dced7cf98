using MIDALIA.Forms.Controls.ViewCells;
using Xamarin.Forms;

namespace MIDALIA.Forms.Views
{
	public partial class AllTasksPage : ContentPage
	{
		/// <summary>
		/// Builds one row cell for the task list and ties its navigation settings to this page
		/// rather than to the row's item.
		/// </summary>
		private object LoadDataTemplate()
		{
			var cell = new AllTaskTemplateViewCell();
			cell.SetBinding(AllTaskTemplateViewCell.IsNavigationEnabledProperty, new Binding("IsNavigationEnabled", source: this));
			// The path goes through the page's BindingContext so every row uses the view model's
			// command, not one on its task item.
			cell.SetBinding(AllTaskTemplateViewCell.NavigateToAllTasksSlideCommandProperty, new Binding("BindingContext.NavigateToAllTasksSlideCommand", source: this));
			return cell;
		}
	}
}
