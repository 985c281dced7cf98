/*
 * Builds a new action and sends it to the server. Init takes an optional task id and loads the
 * users the popup can suggest. The user popup collects picks in PopupResources and merges them
 * into SelectedResourceNames only when it is submitted. Photos go into six fixed slots that the
 * view binds as MediaItem1 to MediaItem6. Submit first creates the action, then uploads each
 * filled slot's photo under the new action's id, and closes the page only after both steps
 * succeed.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Input;
using MIDALIA.Api.Models.Actions;
using MIDALIA.Api.Models.Tags;
using MIDALIA.Core.ApiHandlers;
using MIDALIA.Core.Classes;
using MIDALIA.Core.Extensions;
using MIDALIA.Core.Interfaces;
using MIDALIA.Core.Models.Actions;
using MIDALIA.Core.ViewModels.Base;
using SelectionChangedEventArgs = Syncfusion.SfAutoComplete.XForms.SelectionChangedEventArgs;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Forms;

namespace MIDALIA.Core.ViewModels
{
    /// <summary>
    /// A new action of the work area: what to do, a comment, the due date, the users assigned
    /// (picked in a popup) and up to six photos; a task given at the start links it to the task.
    /// </summary>
    public class ActionNewViewModel : BaseViewModel
    {
        private readonly ApiClient api;
        /// <summary>
        /// There are exactly six slots, and a null entry marks an empty slot. Each slot is exposed
        /// as MediaItem1 to MediaItem6.
        /// </summary>
        private readonly MediaItem[] media = new MediaItem[6];
        private int? taskId;
        private string description;
        private string comment;
        /// <summary>
        /// The due date defaults to seven days after today at midnight.
        /// </summary>
        private DateTime dueDate = DateTime.Today.AddDays(7);
        private bool isUltimoEnabled;
        private bool isUserPopupOpen;
        private string autoCompleteText;
        private List<ResourceModel> resources = new List<ResourceModel>();

        public ActionNewViewModel(INavigationService navigationService, ApiClient api) : base(navigationService)
        {
            this.api = api;
            Title = "ADD_NEW_ACTION".GetValueFromDictionary();
            // The date picker hands over the chosen date, which replaces DueDate as it is.
            SubmitDueDateCommand = new Command<DateTime>(date => DueDate = date);
            AddMediaCommand = new Command<MediaItem>(async item => await AddMediaAsync(item));
            SubmitCommand = new AsyncCommand(SubmitAsync);
            OpenUserPopupCommand = new Command(OpenUserPopup);
            CloseUserPopupCommand = new Command(() => IsUserPopupOpen = false);
            SubmitUserPopupCommand = new Command(SubmitUserPopup);
            AutoCompleteSelectedCommand = new Command<SelectionChangedEventArgs>(AddToPopup);
            // Removal takes the model instance bound to the tapped chip.
            RemoveResourceCommand = new Command<ResourceModel>(resource => SelectedResourceNames.Remove(resource));
        }

        public string Description { get => description; set => SetProperty(ref description, value); }

        public string Comment { get => comment; set => SetProperty(ref comment, value); }

        public DateTime DueDate { get => dueDate; set => SetProperty(ref dueDate, value); }

        /// <summary>
        /// The picker allows due dates up to one year from today.
        /// </summary>
        public DateTime MaxDate => DateTime.Today.AddYears(1);

        public bool IsUltimoSwitchVisible => false;

        public bool IsUltimoEnabled { get => isUltimoEnabled; set => SetProperty(ref isUltimoEnabled, value); }

        public List<Tag> Tags { get; } = new List<Tag>();

        public MediaItem MediaItem1 => media[0];

        public MediaItem MediaItem2 => media[1];

        public MediaItem MediaItem3 => media[2];

        public MediaItem MediaItem4 => media[3];

        public MediaItem MediaItem5 => media[4];

        public MediaItem MediaItem6 => media[5];

        /// <summary>
        /// The users the action is assigned to.
        /// </summary>
        public ObservableCollection<ResourceModel> SelectedResourceNames { get; } = new ObservableCollection<ResourceModel>();

        public bool IsUserPopupOpen { get => isUserPopupOpen; set => SetProperty(ref isUserPopupOpen, value); }

        /// <summary>
        /// The users the popup's field suggests.
        /// </summary>
        public List<ResourceModel> Resources { get => resources; private set => SetProperty(ref resources, value); }

        public string AutoCompleteText { get => autoCompleteText; set => SetProperty(ref autoCompleteText, value); }

        /// <summary>
        /// The users picked in the popup, not yet added.
        /// </summary>
        public ObservableCollection<ResourceSelectionModel> PopupResources { get; } = new ObservableCollection<ResourceSelectionModel>();

        public ICommand SubmitDueDateCommand { get; }

        public ICommand AddMediaCommand { get; }

        public IAsyncCommand SubmitCommand { get; }

        public ICommand OpenUserPopupCommand { get; }

        public ICommand CloseUserPopupCommand { get; }

        public ICommand SubmitUserPopupCommand { get; }

        public ICommand AutoCompleteSelectedCommand { get; }

        public ICommand RemoveResourceCommand { get; }

        /// <summary>
        /// The parameter is the id of the task the action is made from, if any.
        /// </summary>
        public override async Task Init(object parameter = null)
        {
            // A parameter that is not an int gives null, and the action is then created without a
            // task.
            taskId = parameter as int?;
            try
            {
                // Each suggestion's text is the user's first and last name joined by a space.
                Resources = (await api.GetUsersAsync()).Select(u => new ResourceModel { Id = u.Id, Text = $"{u.FirstName} {u.LastName}" }).ToList();
            }
            catch (HttpRequestException)
            {
                // If loading fails, Resources keeps its empty list, and the popup has nothing to
                // suggest.
                await DisplayMessageAsync("BASE_TEXT_CONNECTION_ERROR");
            }
            await base.Init(parameter);
        }

        private void OpenUserPopup()
        {
            // Picks from an earlier opening are discarded, so each opening starts empty.
            PopupResources.Clear();
            AutoCompleteText = null;
            IsUserPopupOpen = true;
        }

        private void AddToPopup(SelectionChangedEventArgs e)
        {
            // Picks are deduplicated by Id, so choosing the same user twice adds one entry.
            if (e?.Value is ResourceModel resource && PopupResources.All(r => r.Id != resource.Id))
                PopupResources.Add(new ResourceSelectionModel { Id = resource.Id, Text = resource.Text, ShowIcon = true });
        }

        private void SubmitUserPopup()
        {
            // Users already assigned are skipped, so submitting a pick again creates no duplicate.
            foreach (var resource in PopupResources.Where(r => SelectedResourceNames.All(s => s.Id != r.Id)))
                SelectedResourceNames.Add(new ResourceModel { Id = resource.Id, Text = resource.Text });
            IsUserPopupOpen = false;
        }

        /// <summary>
        /// A photo from the camera: in the slot tapped, or the first empty slot.
        /// </summary>
        private async Task AddMediaAsync(MediaItem item)
        {
            // A null item means the first empty slot. A tapped item gives its own slot, so its
            // photo is replaced. If every slot is full, or the item is not in the array, the index
            // is -1 and nothing happens.
            var slot = item == null ? Array.IndexOf(media, null) : Array.IndexOf(media, item);
            if (slot < 0)
                return;
            var file = await DependencyService.Get<IPhotoCamera>().TakePhotoAsync();
            // A null result from the camera leaves the slot as it was.
            if (file == null)
                return;
            media[slot] = new MediaItem { PictureUrl = file, IsLocalFile = true };
            // The slot index maps to the bound property's name, so slot 2 raises "MediaItem3".
            OnPropertyChanged($"MediaItem{slot + 1}");
        }

        private async Task SubmitAsync()
        {
            // IsBusy turns away a second submit while the first is still running.
            if (IsBusy)
                return;
            IsBusy = true;
            try
            {
                // The action has to be created first, because its returned Id is needed to upload
                // the images.
                var action = await api.AddActionAsync(new ActionItem
                {
                    AreaId = Settings.WorkAreaId,
                    TaskId = taskId,
                    Description = Description,
                    Comment = Comment,
                    DueDate = DueDate,
                    AssignedUserIds = SelectedResourceNames.Select(r => r.Id).ToList()
                });
                // Only filled slots are uploaded, in slot order, from their local file paths.
                foreach (var item in media.Where(m => m != null))
                    await api.AddActionImageAsync(action.Id, item.PictureUrl);
                // The page closes only when the action and all its images have been sent. A
                // connection error keeps the page open with everything entered.
                await NavigationService.PopAsync();
            }
            catch (HttpRequestException)
            {
                await DisplayMessageAsync("BASE_TEXT_CONNECTION_ERROR");
            }
            finally
            {
                // IsBusy is reset in finally, so a failed submit can be tried again.
                IsBusy = false;
            }
        }
    }
}
