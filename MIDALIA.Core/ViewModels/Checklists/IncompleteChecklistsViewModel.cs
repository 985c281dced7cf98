/*
 * Lists the checklists started from one template and not yet signed, behind a first tile that
 * starts a new one. Init stores the template and loads the list. The page loads it again each time
 * it reappears after Init. Tapping any tile opens TaskTemplatesViewModel. The template field is
 * shared by loading and navigation, so Init must run before either.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using MIDALIA.Core.ApiHandlers;
using MIDALIA.Core.Interfaces;
using MIDALIA.Core.Models.Checklists;
using MIDALIA.Core.ViewModels.Base;
using Xamarin.Forms;

namespace MIDALIA.Core.ViewModels.Checklists
{
    /// <summary>
    /// A template's started, unsigned checklists of the work area, after the tile that starts a
    /// new one; opening one goes on where it was left.
    /// </summary>
    public class IncompleteChecklistsViewModel : BaseViewModel
    {
        /// <summary>
        /// Stays null until Init assigns it; RefreshAsync and the navigation command both read its
        /// Id.
        /// </summary>
        private readonly ApiClient api;
        private ChecklistTemplateModel template;
        private List<ChecklistModel> checklists;

        public IncompleteChecklistsViewModel(INavigationService navigationService, ApiClient api) : base(navigationService)
        {
            this.api = api;
            // Also used by a pull-to-refresh, so the same load runs from the page, Init and
            // OnAppearing.
            RefreshCommand = new Command(async () => await RefreshAsync());
            // An item whose Id is -1 navigates with the template's id. Any other item passes its
            // own Checklist value, so the next page carries on with that checklist.
            NavigateToChecklistCommand = new Command<ChecklistModel>(async checklist =>
                await NavigationService.NavigateToAsync<TaskTemplatesViewModel>(checklist.Id == -1 ? template.Id : checklist.Checklist));
        }

        public List<ChecklistModel> Checklists
        {
            get => checklists;
            private set
            {
                // HasItems is computed from this list, so it has no setter of its own and is
                // raised here.
                SetProperty(ref checklists, value);
                OnPropertyChanged(nameof(HasItems));
            }
        }

        /// <summary>
        /// False for a null list. After any load it is true, since the list always holds at least
        /// the new-checklist tile.
        /// </summary>
        public bool HasItems => Checklists?.Any() == true;

        public ICommand RefreshCommand { get; }

        public ICommand NavigateToChecklistCommand { get; }

        /// <param name="parameter">the ChecklistTemplateModel</param>
        public override async Task Init(object parameter = null)
        {
            // Must be assigned before RefreshAsync, which builds both the request and the first
            // tile from the template.
            template = (ChecklistTemplateModel)parameter;
            await RefreshAsync();
            await base.Init(parameter);
        }

        /// <summary>
        /// Lists them again when the page shows again, as after leaving a checklist.
        /// </summary>
        public override async void OnAppearing(object sender, System.EventArgs e)
        {
            // Skips the refresh before Init has run, when template would still be null.
            if (IsInitialized)
                await RefreshAsync();
        }

        private async Task RefreshAsync()
        {
            await LoadFromServerAsync(async () =>
            {
                // "checklists" is the kind passed to the server, with the template's id picking
                // whose started checklists come back.
                var started = await api.GetIncompleteChecklistsAsync("checklists", template.Id);
                // The tile built from the template always comes first, then one model per started
                // checklist in the order the server returned them.
                Checklists = new[] { new ChecklistModel(template) }.Concat(started.Select(c => new ChecklistModel(c))).ToList();
            });
        }
    }
}
