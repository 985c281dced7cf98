/*
 * Loads the work area's instructions into a name-search filter with no statuses and shows them
 * under the area's name. A search term changes the filter's text. A tile passes its instruction to
 * InstructionsItemsViewModel, which loads that instruction's items.
 */
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using MIDALIA.Api.Models.Enumerations;
using MIDALIA.Core.ApiHandlers;
using MIDALIA.Core.Classes;
using MIDALIA.Core.Controls;
using MIDALIA.Core.Interfaces;
using MIDALIA.Core.Models;
using MIDALIA.Core.Models.Instructions;
using MIDALIA.Core.ViewModels.Base;
using Xamarin.Forms;

namespace MIDALIA.Core.ViewModels
{
    /// <summary>
    /// The area's work instructions, searched by name; a tile opens the instruction's items.
    /// </summary>
    public class InstructionsViewModel : BaseViewModel
    {
        private readonly ApiClient api;
        private bool isSearchBarVisible;

        public InstructionsViewModel(INavigationService navigationService, ApiClient api) : base(navigationService)
        {
            this.api = api;
            RefreshCommand = new Command(async () => await RefreshAsync());
            SearchTextChangedCommand = new Command<string>(text => InstructionsFilter.SearchText = text);
            NavigateToInstructionTaskTemplates = new Command<InstructionsModel>(async instruction => await NavigationService.NavigateToAsync<InstructionsItemsViewModel>(instruction));
        }

        /// <summary>
        /// No status is used and every instruction passes the tag step; only the name search
        /// narrows the list.
        /// </summary>
        public FilterControl<TaskStatusEnum, InstructionsModel> InstructionsFilter { get; } =
            new FilterControl<TaskStatusEnum, InstructionsModel>(_ => default, i => i.Name, Enumerable.Empty<StatusModel<TaskStatusEnum>>());

        public bool IsSearchBarVisible { get => isSearchBarVisible; set => SetProperty(ref isSearchBarVisible, value); }

        /// <summary>
        /// This list is always reached from the menu, never from a link, so the flag is always
        /// false here.
        /// </summary>
        public bool IsFromDeeplink => false;

        public ICommand RefreshCommand { get; }

        public ICommand SearchTextChangedCommand { get; }

        public ICommand NavigateToInstructionTaskTemplates { get; }

        public override async Task Init(object parameter = null)
        {
            // Set before loading, so the header shows the area's name even while the list loads.
            Title = Settings.WorkAreaName;
            await RefreshAsync();
            await base.Init(parameter);
        }

        private async Task RefreshAsync()
        {
            // Reloads all of the area's instructions and gives them to the filter, which applies
            // the current search text.
            await LoadFromServerAsync(async () => InstructionsFilter.SetItems(await api.GetInstructionsAsync(Settings.WorkAreaId)));
        }
    }
}
