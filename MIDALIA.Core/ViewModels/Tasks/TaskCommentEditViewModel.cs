/*
 * Edits the comment of a plain task, saved through the API, or of a checklist item, saved through
 * its checklist. Init picks the save function from its parameter and fills the text, the photo
 * tiles and the tag list from the existing comment. Photos taken with the camera replace tiles as
 * local files. SubmitAsync uploads those photos, keeps the server URLs, saves the comment, writes
 * the result back on the task and leaves the page.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Input;
using MIDALIA.Api.Models.Tags;
using MIDALIA.Api.Models.Tasks;
using MIDALIA.Core.ApiHandlers;
using MIDALIA.Core.Classes;
using MIDALIA.Core.Extensions;
using MIDALIA.Core.Interfaces;
using MIDALIA.Core.Interfaces.Tasks;
using MIDALIA.Core.Models.Comments;
using MIDALIA.Core.Classes;
using MIDALIA.Core.Models.Tasks;
using MIDALIA.Core.ViewModels.Base;
using Xamarin.Forms;

namespace MIDALIA.Core.ViewModels.Tasks
{
    /// <summary>
    /// A task's or a checklist item's comment: a new one is written at once, an existing one is
    /// shown until Change; its text, tags and photos (taken with the camera into the photo tiles)
    /// are saved on the server and shown on the task or item.
    /// </summary>
    public class TaskCommentEditViewModel : BaseViewModel
    {
        /// <summary>
        /// Tiles are only padded up to this count, so a comment with more attachments shows them
        /// all and has no empty tile.
        /// </summary>
        private const int PhotoTiles = 4;

        private readonly ApiClient api;
        private ITaskTemplateModel task;
        /// <summary>
        /// Both are set only by Init from one of its two parameter shapes; SubmitAsync relies on
        /// them.
        /// </summary>
        private Func<TaskComment, Task<TaskComment>> save;
        private CommentModel comment;
        private string commentText;
        private bool editingEnabled;
        private bool isBusySaving;
        private List<TagModel> allTags;

        public TaskCommentEditViewModel(INavigationService navigationService, ApiClient api) : base(navigationService)
        {
            this.api = api;
            EditCommand = new Command(() => EditingEnabled = true);
            ChangeMediaItemCommand = new Command<MediaItem>(async item => await TakePhotoAsync(item));
            SubmitCommand = new Command(async () => await SubmitAsync());
        }

        public ICommand EditCommand { get; }

        public ICommand ChangeMediaItemCommand { get; }

        public ICommand SubmitCommand { get; }

        public CommentModel Comment { get => comment; set => SetProperty(ref comment, value); }

        public bool IsNew => Comment == null;

        public string CommentText { get => commentText; set => SetProperty(ref commentText, value); }

        public bool EditingEnabled
        {
            get => editingEnabled;
            // ChangeButtonVisible is derived from this flag, so its change is raised here too.
            set { SetProperty(ref editingEnabled, value); OnPropertyChanged(nameof(ChangeButtonVisible)); }
        }

        public bool ChangeButtonVisible => !EditingEnabled;

        public bool IsBusySaving { get => isBusySaving; set => SetProperty(ref isBusySaving, value); }

        public List<TagModel> AllTags { get => allTags; set => SetProperty(ref allTags, value); }

        /// <summary>
        /// The photo tiles: the comment's photos, then empty tiles a photo can be taken into.
        /// </summary>
        public ObservableCollection<MediaItem> MediaElements { get; } = new ObservableCollection<MediaItem>();

        /// <param name="parameter">the task, or (the checklist's view model, its item)</param>
        public override async Task Init(object parameter = null)
        {
            // A checklist item goes through the checklist's SaveCommentAsync, and a plain task
            // goes through the API by its id. Each lambda captures what SubmitAsync's single call
            // needs.
            if (parameter is (BaseChecklistViewModel checklist, BasicTaskTemplateModel item))
                (task, save) = (item, c => checklist.SaveCommentAsync(item, c));
            else if (parameter is BasicTaskModel basic)
                (task, save) = (basic, c => api.SaveTaskCommentAsync(basic.Id, c));
            Title = "CREATE_COMMENT_SCREEN_TITLE".GetValueFromDictionary();
            Comment = task.Comment;
            // A task without a comment opens ready to edit; one with a comment stays read-only
            // until Change.
            EditingEnabled = IsNew;
            CommentText = Comment?.CommentText;
            // Existing attachments fill tiles with their server URLs. For example, two photos give
            // two filled tiles and then two empty ones.
            foreach (var picture in Comment?.Attachments ?? new List<string>())
                MediaElements.Add(new MediaItem { PictureUrl = picture });
            while (MediaElements.Count < PhotoTiles)
                MediaElements.Add(new MediaItem());
            try
            {
                // A tag is selected when its name matches one of the comment's tags. On a network
                // error AllTags stays null, and SubmitAsync then saves an empty tag list.
                AllTags = (await api.GetTagsAsync()).Select(t => new TagModel
                {
                    Name = t.Name,
                    ColorCode = t.ColorCode,
                    IconName = t.IconName,
                    IconStyle = t.IconStyle,
                    IsSelected = Comment?.Tags.Any(c => c.Name == t.Name) == true
                }).ToList();
            }
            catch (HttpRequestException)
            {
                await DisplayMessageAsync("BASE_TEXT_CONNECTION_ERROR");
            }
            await base.Init(parameter);
        }

        /// <summary>
        /// Puts the photo the camera takes in the tile, while editing.
        /// </summary>
        private async Task TakePhotoAsync(MediaItem item)
        {
            if (!EditingEnabled)
                return;
            // The result is stored with IsLocalFile set so that SubmitAsync uploads it; null
            // leaves the tile as it was.
            var file = await DependencyService.Get<IPhotoCamera>().TakePhotoAsync();
            if (file != null)
                MediaElements[MediaElements.IndexOf(item)] = new MediaItem { PictureUrl = file, IsLocalFile = true };
        }

        /// <summary>
        /// Sends the new photos, saves the comment with its tags and shows it on the task.
        /// </summary>
        private async Task SubmitAsync()
        {
            if (IsBusySaving)
                return;
            IsBusySaving = true;
            try
            {
                var attachments = new List<string>();
                // Empty tiles are skipped. Local photos are uploaded one by one and replaced by
                // the returned URL, and server photos keep theirs, all in tile order.
                foreach (var media in MediaElements.Where(m => m.PictureUrl != null))
                    attachments.Add(media.IsLocalFile ? await api.UploadTaskCommentPictureAsync(media.PictureUrl) : media.PictureUrl);
                var saved = await save(new TaskComment
                {
                    CommentText = CommentText,
                    Tags = AllTags?.Where(t => t.IsSelected).Select(t => new Tag { Name = t.Name, ColorCode = t.ColorCode, IconName = t.IconName, IconStyle = t.IconStyle }).ToList() ?? new List<Tag>(),
                    Attachments = attachments
                });
                // The task takes the comment as the server returned it, and only then is the page
                // closed.
                task.Comment = CommentModel.From(saved);
                await NavigationService.PopAsync();
            }
            catch (HttpRequestException)
            {
                // The page stays open with its edits. Submitting again uploads local photos again.
                await DisplayMessageAsync("BASE_TEXT_CONNECTION_ERROR");
            }
            finally
            {
                IsBusySaving = false;
            }
        }
    }
}
