/*
 * Shows the actions named by one report row. Init takes the ReportItemModel, and each refresh
 * fetches every action of the current work area and keeps those whose Id is in the row's
 * ActionIds. The list therefore shows the actions' state now, not their state when the report was
 * built. Tapping an item sends the tapped ItemData to the conversation page.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using MIDALIA.Core.ApiHandlers;
using MIDALIA.Core.Classes;
using MIDALIA.Core.Interfaces;
using MIDALIA.Core.Models.Actions;
using MIDALIA.Core.Models.Reports;
using MIDALIA.Core.ViewModels.Base;
using Xamarin.Forms;
using ItemTappedEventArgs = Syncfusion.ListView.XForms.ItemTappedEventArgs;

namespace MIDALIA.Core.ViewModels
{
    /// <summary>
    /// The actions behind a bar or row of the action report, as they stand now; a refresh reads
    /// them again.
    /// </summary>
    public class ActionReportActionsViewModel : BaseViewModel
    {
        private readonly ApiClient api;
        private ReportItemModel row;
        private List<BasicActionsModel> actions = new List<BasicActionsModel>();

        public ActionReportActionsViewModel(INavigationService navigationService, ApiClient api) : base(navigationService)
        {
            this.api = api;
            RefreshCommand = new Command(async () => await RefreshAsync());
            // ItemData is the tapped list item, one of the BasicActionsModel entries in Actions.
            NavigateToConversationCommand = new Command<ItemTappedEventArgs>(async e => await NavigationService.NavigateToAsync<ActionConversationViewModel>(e.ItemData));
        }

        public string ReportActionTitle => row?.Name;

        public List<BasicActionsModel> Actions
        {
            get => actions;
            private set
            {
                SetProperty(ref actions, value);
                OnPropertyChanged(nameof(HasItems));
            }
        }

        /// <summary>
        /// Raised by the Actions setter whenever the list is replaced.
        /// </summary>
        public bool HasItems => Actions.Any();

        public ICommand RefreshCommand { get; }

        public ICommand NavigateToConversationCommand { get; }

        /// <summary>
        /// The parameter is the report's row (ReportItemModel).
        /// </summary>
        public override async Task Init(object parameter = null)
        {
            // row must be set before the refresh, whose filter reads row.ActionIds.
            row = (ReportItemModel)parameter;
            OnPropertyChanged(nameof(ReportActionTitle));
            IsBusy = true;
            await RefreshAsync();
            IsBusy = false;
            await base.Init(parameter);
        }

        private async Task RefreshAsync()
        {
            // Only ids that the server still returns appear, so an action that no longer exists
            // there drops out of the list.
            await LoadFromServerAsync(async () => Actions = (await api.GetActionsAsync(Settings.WorkAreaId)).Where(a => row.ActionIds.Contains(a.Id)).Select(BasicActionsModel.From).ToList());
        }
    }
}
