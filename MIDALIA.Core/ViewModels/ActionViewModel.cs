/*
 * Lists all actions of the current work area through a FilterControl that combines three filters:
 * whose action it is (all, created by the user, assigned to the user), its status, and a text
 * search on its description. RefreshAsync fetches the actions, keeps them unfiltered in Actions
 * and hands the same list to the control with SetItems. The commands feed status taps, search text
 * and dropdown choices into the control. Resolving an action calls the server and reloads, and
 * OnAppearing reloads once the page is initialized.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Input;
using MIDALIA.Core.ApiHandlers;
using MIDALIA.Core.Classes;
using MIDALIA.Core.Controls;
using MIDALIA.Core.Enumerations;
using MIDALIA.Core.Extensions;
using MIDALIA.Core.Interfaces;
using MIDALIA.Core.Models;
using MIDALIA.Core.Models.Actions;
using MIDALIA.Core.ViewModels.Base;
using Xamarin.Forms;
using ItemTappedEventArgs = Syncfusion.XForms.TreeView.ItemTappedEventArgs;

namespace MIDALIA.Core.ViewModels
{
    /// <summary>
    /// The actions of the work area: filtered by whose they are (all, mine, assigned to me), by
    /// status and by a search of their description; an open action can be marked solved.
    /// </summary>
    public class ActionViewModel : BaseViewModel
    {
        /// <summary>
        /// Filter ids: they are the Id values of the FilterModel rows below and are compared in the
        /// filter predicate.
        /// </summary>
        private const int AllActions = 0, MyActions = 1, AssignedToMe = 2;
        private readonly ApiClient api;
        private List<BasicActionsModel> actions = new List<BasicActionsModel>();
        private bool isSearchBarVisible;
        private bool isDropdownOpen;
        private bool isWorkAreaDropdownOpen;

        public ActionViewModel(INavigationService navigationService, ApiClient api) : base(navigationService)
        {
            this.api = api;
            // The arguments are how to read an item's status, the text searched, the status chips
            // with their colour resource names, and the test for the selected filter. In that test
            // && binds tighter than ||, so each id has its own condition: filter 1 keeps an action
            // only when CreatedById equals Settings.UserId.
            ActionFilterControl = new FilterControl<ActionStatusEnum, BasicActionsModel>(
                action => action.FilterStatus,
                action => action.Description,
                new[]
                {
                    new StatusModel<ActionStatusEnum> { Status = ActionStatusEnum.PastDue, Color = "RedColor" },
                    new StatusModel<ActionStatusEnum> { Status = ActionStatusEnum.Unresolved, Color = "DarkerGreyColor" },
                    new StatusModel<ActionStatusEnum> { Status = ActionStatusEnum.Resolved, Color = "GreenColor" }
                },
                (action, filter) => filter.Id == AllActions
                    || filter.Id == MyActions && action.CreatedById == Settings.UserId
                    || filter.Id == AssignedToMe && action.AssignedUserIds.Contains(Settings.UserId));
            // The whose-action rows in id order; FilterOptions returns this same list.
            ActionFilterControl.FilterCollection = new List<FilterModel>
            {
                new FilterModel { Id = AllActions, Name = "ACTIONS_FILTER_ALL".GetValueFromDictionary() },
                new FilterModel { Id = MyActions, Name = "ACTIONS_FILTER_MY".GetValueFromDictionary() },
                new FilterModel { Id = AssignedToMe, Name = "ACTIONS_FILTER_ASSIGNED".GetValueFromDictionary() }
            };
            RefreshCommand = new Command(async () => await RefreshAsync());
            // Status taps go straight to the control's FilterByStatus.
            FilterCommand = new Command<ActionStatusEnum>(ActionFilterControl.FilterByStatus);
            // Each change of the search text is handed to the control as it is typed.
            SearchTextChangedCommand = new Command<string>(text => ActionFilterControl.SearchText = text);
            // Select accepts either a FilterModel or a tree-view tap event.
            DropdownTapCommand = new Command<object>(Select);
            ToggleDropdownCommand = new Command(() => IsDropdownOpen = !IsDropdownOpen);
            CloseDropdownCommand = new Command(() => IsDropdownOpen = false);
            CloseWorkAreaDropdownCommand = new Command(() => IsWorkAreaDropdownOpen = false);
            ActionSolvedCommand = new Command<BasicActionsModel>(async action => await ResolveAsync(action));
            NavigateToNewActionCommand = new Command(async () => await NavigationService.NavigateToAsync<ActionNewViewModel>());
            NavigateToConversationCommand = new Command<BasicActionsModel>(async action => await NavigationService.NavigateToAsync<ActionConversationViewModel>(action));
        }

        public FilterControl<ActionStatusEnum, BasicActionsModel> ActionFilterControl { get; }

        /// <summary>
        /// All the area's actions, before any filter.
        /// </summary>
        public List<BasicActionsModel> Actions { get => actions; private set => SetProperty(ref actions, value); }

        public List<FilterModel> FilterOptions => ActionFilterControl.FilterCollection;

        public bool IsSearchBarVisible { get => isSearchBarVisible; set => SetProperty(ref isSearchBarVisible, value); }

        public bool IsDropdownOpen { get => isDropdownOpen; set => SetProperty(ref isDropdownOpen, value); }

        public bool IsWorkAreaFilterVisible => false;

        public bool IsWorkAreaDropdownOpen { get => isWorkAreaDropdownOpen; set => SetProperty(ref isWorkAreaDropdownOpen, value); }

        public bool ActionOnTheSpotEnabled => true;

        /// <summary>
        /// Where the tablet's filter dropdown opens: as the page places it.
        /// </summary>
        public Rectangle Rect => new Rectangle(113, 0.12, 0.4, 0.35);

        public ICommand RefreshCommand { get; }

        public ICommand FilterCommand { get; }

        public ICommand SearchTextChangedCommand { get; }

        public ICommand DropdownTapCommand { get; }

        public ICommand ToggleDropdownCommand { get; }

        public ICommand CloseDropdownCommand { get; }

        public ICommand CloseWorkAreaDropdownCommand { get; }

        public ICommand ActionSolvedCommand { get; }

        public ICommand NavigateToNewActionCommand { get; }

        public ICommand NavigateToConversationCommand { get; }

        public override async Task Init(object parameter = null)
        {
            await RefreshAsync();
            await base.Init(parameter);
        }

        /// <summary>
        /// Coming back, as from a new action, lists the actions again.
        /// </summary>
        public override async void OnAppearing(object sender, EventArgs e)
        {
            // Skipped until IsInitialized, leaving the first load to Init.
            if (IsInitialized)
                await RefreshAsync();
        }

        private async Task RefreshAsync()
        {
            await LoadFromServerAsync(async () =>
            {
                // Actions holds the full list; the control does all filtering on the copy it is
                // given.
                Actions = (await api.GetActionsAsync(Settings.WorkAreaId)).Select(BasicActionsModel.From).ToList();
                ActionFilterControl.SetItems(Actions);
            });
        }

        /// <summary>
        /// A filter tab (the filter) or a dropdown row (the tree's tap) was tapped: the list shows
        /// that filter's actions.
        /// </summary>
        private void Select(object item)
        {
            // A tree tap carries the FilterModel in Node.Content; unwrapping it sends both kinds
            // of tap through the check below.
            if ((item as ItemTappedEventArgs)?.Node.Content is FilterModel row)
                item = row;
            // Any other item leaves the selected filter unchanged.
            if (item is FilterModel filter)
                ActionFilterControl.SelectedFilter = filter;
            // The dropdown closes after every tap, including one that picked no filter.
            IsDropdownOpen = false;
        }

        private async Task ResolveAsync(BasicActionsModel action)
        {
            // An action already shown as resolved is not sent to the server again.
            if (action.FilterStatus == ActionStatusEnum.Resolved)
                return;
            try
            {
                // The list is reloaded after the call so the action shows its new status.
                await api.ResolveActionAsync(action.Id);
                await RefreshAsync();
            }
            catch (HttpRequestException)
            {
                // Only HttpRequestException is caught; the list stays as it was.
                await DisplayMessageAsync("BASE_TEXT_CONNECTION_ERROR");
            }
        }
    }
}
