using Xamarin.Forms;

namespace MIDALIA.Forms.Views
{
	/// <summary>
	/// The TaskList App Page.
	/// </summary>
	public partial class TaskListPage : ContentPage, Core.Interfaces.Utils.IViewResizer
	{
		public TaskListPage()
		{
			// Builds the XAML-defined controls; named elements are null until this runs.
			InitializeComponent();
		}
	}
}
