/*
 * Loads the items of one instruction into a FilterControl. The control filters them by search text
 * and by the tag chosen in the dropdown. The dropdown's entries are built on the first load from
 * the instruction's name and the items' tag names. Tapping an item hands the same filter to the
 * slide view, so its cards follow the current search and tag. Opening from a task sets
 * IsFromDeeplink, which hides the menu and keeps the dropdown closed.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Input;
using MIDALIA.Api.Models.Enumerations;
using MIDALIA.Core.ApiHandlers;
using MIDALIA.Core.Classes;
using MIDALIA.Core.Controls;
using MIDALIA.Core.Interfaces;
using MIDALIA.Core.Models;
using MIDALIA.Core.Models.Actions;
using MIDALIA.Core.Models.Instructions;
using MIDALIA.Core.Models.Tasks;
using MIDALIA.Core.ViewModels.Base;
using ItemTappedEventArgs = Syncfusion.XForms.TreeView.ItemTappedEventArgs;
using Xamarin.Forms;

namespace MIDALIA.Core.ViewModels
{
    /// <summary>
    /// A work instruction's items, as tiles or rows, searched by name and filtered by a tag from
    /// the dropdown (its first entry, the instruction's name, shows all items). Init takes the
    /// instruction, or a task (BasicTaskModel) to show the instruction of its template, which then
    /// opens as from a link: with a close button and no search, dropdown or menu.
    /// </summary>
    public class InstructionsItemsViewModel : BaseViewModel
    {
        private readonly ApiClient api;
        private InstructionsModel selectedInstruction;
        /// <summary>
        /// Set only in Init, when the parameter is a task.
        /// </summary>
        private bool isFromDeeplink;
        private bool isSearchBarVisible;
        private bool isDropdownOpen;

        public InstructionsItemsViewModel(INavigationService navigationService, ApiClient api) : base(navigationService)
        {
            this.api = api;
            RefreshCommand = new Command(async () => await RefreshAsync());
            SearchTextChangedCommand = new Command<string>(text => InstructionsFilter.SearchText = text);
            // From a deeplink this always yields false, so the dropdown never opens; otherwise it
            // flips.
            ToggleDropdownCommand = new Command(() => IsDropdownOpen = !IsFromDeeplink && !IsDropdownOpen);
            CloseDropdownCommand = new Command(() => IsDropdownOpen = false);
            DropdownTapCommand = new Command<ItemTappedEventArgs>(e =>
            {
                // The tree view's tapped node carries the FilterModel built in RefreshAsync.
                InstructionsFilter.SelectedFilter = (FilterModel)e.Node.Content;
                IsDropdownOpen = false;
            });
            // Passes the filter itself, not a copy of its list, so the slides show exactly the
            // items shown here.
            NavigateToCarouselViewCommand = new Command<InstructionItem>(async item => await NavigationService.NavigateToAsync<InstructionsSlideViewModel>((InstructionsFilter, item)));
        }

        /// <summary>
        /// The filter has no statuses and searches by name. The filter with Id 0, the instruction's
        /// name, lets every item through. Any other filter keeps only the items that have a tag
        /// with that exact name.
        /// </summary>
        public FilterControl<TaskStatusEnum, InstructionItem> InstructionsFilter { get; } = new FilterControl<TaskStatusEnum, InstructionItem>(
            _ => default, i => i.Name, Enumerable.Empty<StatusModel<TaskStatusEnum>>(),
            (item, filter) => filter.Id == 0 || item.Tags.Any(t => t.Name == filter.Name));

        public ListLayoutManager LayoutManager { get; } = new ListLayoutManager();

        public InstructionsModel SelectedInstruction
        {
            get => selectedInstruction;
            set
            {
                SetProperty(ref selectedInstruction, value);
                OnPropertyChanged(nameof(ContainsTags));
            }
        }

        /// <summary>
        /// False when no instruction is selected or it has no tags.
        /// </summary>
        public bool ContainsTags => SelectedInstruction?.Tags?.Any() == true;

        public bool IsFromDeeplink
        {
            get => isFromDeeplink;
            set
            {
                SetProperty(ref isFromDeeplink, value);
                // IsMenuVisible is derived from this flag, so it is raised here.
                OnPropertyChanged(nameof(IsMenuVisible));
            }
        }

        public bool IsMenuVisible => !IsFromDeeplink;

        public bool IsSearchBarVisible { get => isSearchBarVisible; set => SetProperty(ref isSearchBarVisible, value); }

        public bool IsDropdownOpen { get => isDropdownOpen; set => SetProperty(ref isDropdownOpen, value); }

        /// <summary>
        /// Read through FilterControl, so RefreshAsync raises it by hand after building the
        /// entries.
        /// </summary>
        public List<FilterModel> FilterOptions => InstructionsFilter.FilterCollection;

        /// <summary>
        /// Where the dropdown shows: under the header, left of its middle.
        /// </summary>
        public Rectangle Rect => new Rectangle(120, 0.127, 0.4, 0.5);

        public ICommand RefreshCommand { get; }

        public ICommand SearchTextChangedCommand { get; }

        public ICommand ToggleDropdownCommand { get; }

        public ICommand CloseDropdownCommand { get; }

        public ICommand DropdownTapCommand { get; }

        public ICommand NavigateToCarouselViewCommand { get; }

        public override async Task Init(object parameter = null)
        {
            try
            {
                if (parameter is BasicTaskModel task)
                {
                    IsFromDeeplink = true;
                    // Takes the first instruction the server returns for the task's template in
                    // this area. With none it stays null, and RefreshAsync then loads nothing.
                    SelectedInstruction = (await api.GetInstructionsAsync(Settings.WorkAreaId, task.TemplateId)).FirstOrDefault();
                }
                else
                {
                    SelectedInstruction = (InstructionsModel)parameter;
                }
                // Runs inside the try, so a connection error while loading items shows the same
                // message as one while finding the instruction.
                await RefreshAsync();
            }
            catch (HttpRequestException)
            {
                await DisplayMessageAsync("BASE_TEXT_CONNECTION_ERROR");
            }
            await base.Init(parameter);
        }

        private async Task RefreshAsync()
        {
            // Without an instruction there is nothing to ask the server for.
            if (SelectedInstruction == null)
                return;
            await LoadFromServerAsync(async () =>
            {
                var items = await api.GetInstructionItemsAsync(SelectedInstruction.Id);
                // The entries are built only on the first load; later refreshes keep them and only
                // replace the items.
                if (InstructionsFilter.FilterCollection == null)
                {
                    // The name comes first, then each distinct tag name in the order first met,
                    // numbered from 0. For instruction "Welding" with tags Safety, Tools, Safety
                    // this gives 0 Welding, 1 Safety and 2 Tools, so Id 0 always means all.
                    InstructionsFilter.FilterCollection = new[] { SelectedInstruction.Name }
                        .Concat(items.SelectMany(i => i.Tags).Select(t => t.Name).Distinct())
                        .Select((name, id) => new FilterModel { Id = id, Name = name })
                        .ToList();
                    OnPropertyChanged(nameof(FilterOptions));
                }
                // Hands the items to the filter, which applies the current search text and tag.
                InstructionsFilter.SetItems(items);
            });
        }
    }
}
