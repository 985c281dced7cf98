using MIDALIA.Api.Models.Responses;
using MIDALIA.Core.Interfaces;
using MIDALIA.Core.Interfaces.Services;
using MIDALIA.Core.Interfaces.Utils;
using MIDALIA.Core.ViewModels.Tasks;
using MIDALIA.Forms.Constant;
using MIDALIA.Forms.Controls;
using MIDALIA.Forms.Controls.FavoritesView;
using MIDALIA.Forms.Controls.FilterButtonsMenu;
using MIDALIA.Forms.Controls.SynchronizationAsisst;
using MIDALIA.Forms.Models;
using MIDALIA.Forms.Views.BottomBarPages;
using MIDALIA.Forms.Views.TasksFilters;
using Syncfusion.ListView.XForms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MIDALIA.Forms.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class AllTasksPage : ContentPage, IViewResizer
	{	
		/// <summary>
		/// Starts true so a new page allows navigation.
		/// </summary>
		public bool IsNavigationEnabled { get; set; } = true;

		public AllTasksPage()
		{
			InitializeComponent();
		}

		public void RecalculateViewElementsPositions()
		{
			// The only shown caller-visible effect of recalculating the layout is switching
			// navigation off; nothing here turns it back on, so it stays false until set
			// externally.
			IsNavigationEnabled = false;
		}
	}
}
