/*
 * Builds the work area's feed from one flat server list: top-level posts newest first, each post's
 * comments oldest first. It then flattens the posts into the shown list, expanding only the posts
 * whose ids are in openThreads. Every change goes through ChangeAsync: the server call, then a
 * refresh that keeps the open threads and the selection. The popups share changingItem: the
 * edit/delete popup records which item it was opened for, and the edit, delete and confirmation
 * steps act on it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Input;
using MIDALIA.Core.ApiHandlers;
using MIDALIA.Core.Classes;
using MIDALIA.Core.Interfaces;
using MIDALIA.Core.Models.Feed;
using MIDALIA.Core.Models.Users;
using MIDALIA.Core.ViewModels.Base;
using Xamarin.Forms;
using static MIDALIA.Core.ConstCore;

namespace MIDALIA.Core.ViewModels.Feed
{
    /// <summary>
    /// The factory updates of the work area, newest first, each followed by its comments while
    /// they are open: post, comment, like, and change or delete one's own items; every change is
    /// stored on the server and the feed and stats are loaded again.
    /// </summary>
    public class FeedViewModel : BaseViewModel
    {
        private readonly ApiClient api;
        /// <summary>
        /// Ids of posts whose comments are expanded; it is the only state ShowMessages reads
        /// besides FeedList.
        /// </summary>
        private readonly HashSet<int> openThreads = new HashSet<int>();
        private List<FeedMessageItem> feedList = new List<FeedMessageItem>();
        private List<FeedMessageItem> factoryUpdateMessages;
        private FeedMessageItem selectedFactoryUpdate;
        private FeedMessageItem newItem;
        /// <summary>
        /// The item the edit/delete popup was last opened for, read later by the edit and delete
        /// commands.
        /// </summary>
        private FeedMessageItem changingItem;
        private MyEzFeedStats myEzFeedStats;
        private List<UserProfileModel> likedUsers;
        private bool isAddCommentPopupOpen;
        private bool isConfirmationPopupOpen;
        private bool isEditDeletePopupOpen;
        private bool isLikedUserPopupOpen;

        public FeedViewModel(INavigationService navigationService, ApiClient api) : base(navigationService)
        {
            this.api = api;
            CancelCommand = new Command(async () => await CancelAsync());
            // Sends the opposite of the current like state, so one tap likes and a second unlikes.
            LikeCommand = new Command<FeedMessageItem>(async item => await ChangeAsync(() => api.LikeFeedItemAsync(item.Id, !item.IsLikedByMe)));
            CommentsCommand = new Command<FeedMessageItem>(ToggleComments);
            OpenCloseAddFactoryUpdateCommand = new Command(() => OpenEditor(new FeedMessageItem { AreaId = Settings.WorkAreaId }));
            // A reply to a comment takes that comment's ParentId, so it joins the same post.
            // Replying to a comment under post 7 gives ParentId 7, not the comment's own id.
            OpenCloseAddCommentPopupCommand = new Command<FeedMessageItem>(item => OpenEditor(new FeedMessageItem { AreaId = Settings.WorkAreaId, ParentId = item.ParentId ?? item.Id }));
            EditItemCommand = new Command<FeedMessageItem>(item =>
            {
                // Opened from the edit/delete popup, the command gets no item and falls back to
                // the one recorded when the popup opened.
                item ??= changingItem;
                IsEditDeletePopupOpen = false;
                // The editor works on a copy, so typing does not change the shown item; the change
                // appears only after saving and reloading.
                OpenEditor(new FeedMessageItem { Id = item.Id, AreaId = item.AreaId, ParentId = item.ParentId, Title = item.Title, Description = item.Description });
            });
            SubmitNewCommentCommand = new Command<FeedMessageItem>(async item => await SubmitAsync(item));
            OpenCloseEditDeletePopupCommand = new Command<FeedMessageItem>(item =>
            {
                // A null item keeps the earlier one, so closing the popup without an item does not
                // lose it.
                changingItem = item ?? changingItem;
                IsEditDeletePopupOpen = !IsEditDeletePopupOpen;
            });
            OpenCloseDeleteCommentPopupCommand = new Command<FeedMessageItem>(item =>
            {
                changingItem = item ?? changingItem;
                IsEditDeletePopupOpen = false;
                IsConfirmationPopupOpen = !IsConfirmationPopupOpen;
            });
            OpenCloseConfirmationPopupCommand = new Command(() => IsConfirmationPopupOpen = !IsConfirmationPopupOpen);
            DeleteCommentCommand = new Command(async () =>
            {
                IsConfirmationPopupOpen = false;
                // Deletes the item recorded when the delete popup opened, then reloads.
                await ChangeAsync(() => api.DeleteFeedItemAsync(changingItem.Id));
            });
            SwipeStartedCommand = new Command<FeedMessageItem>(item => SelectedFactoryUpdate = item);
            OpenCloseLikedUsersCommand = new Command<FeedMessageItem>(item =>
            {
                // Opening passes the post and shows its likers; closing passes null and keeps the
                // last list while the popup hides.
                LikedUsers = item?.LikedUsers ?? LikedUsers;
                IsLikedUserPopupOpen = !IsLikedUserPopupOpen;
            });
        }

        /// <summary>
        /// The area's posts, newest first, each with its comments.
        /// </summary>
        public List<FeedMessageItem> FeedList { get => feedList; private set => SetProperty(ref feedList, value); }

        /// <summary>
        /// What the list shows: the posts, each followed by its comments while they are open.
        /// </summary>
        public List<FeedMessageItem> FactoryUpdateMessages { get => factoryUpdateMessages; private set => SetProperty(ref factoryUpdateMessages, value); }

        public FeedMessageItem SelectedFactoryUpdate { get => selectedFactoryUpdate; set => SetProperty(ref selectedFactoryUpdate, value); }

        /// <summary>
        /// The post or comment being written or changed.
        /// </summary>
        public FeedMessageItem NewItem { get => newItem; private set => SetProperty(ref newItem, value); }

        public MyEzFeedStats MyEzFeedStats { get => myEzFeedStats; private set => SetProperty(ref myEzFeedStats, value); }

        public List<UserProfileModel> LikedUsers { get => likedUsers; private set => SetProperty(ref likedUsers, value); }

        public bool IsAddCommentPopupOpen { get => isAddCommentPopupOpen; set => SetProperty(ref isAddCommentPopupOpen, value); }

        public bool IsConfirmationPopupOpen { get => isConfirmationPopupOpen; set => SetProperty(ref isConfirmationPopupOpen, value); }

        public bool IsEditDeletePopupOpen { get => isEditDeletePopupOpen; set => SetProperty(ref isEditDeletePopupOpen, value); }

        public bool IsLikedUserPopupOpen { get => isLikedUserPopupOpen; set => SetProperty(ref isLikedUserPopupOpen, value); }

        public ICommand LikeCommand { get; }

        public ICommand CommentsCommand { get; }

        public ICommand OpenCloseAddFactoryUpdateCommand { get; }

        public ICommand OpenCloseAddCommentPopupCommand { get; }

        public ICommand EditItemCommand { get; }

        public ICommand SubmitNewCommentCommand { get; }

        public ICommand OpenCloseEditDeletePopupCommand { get; }

        public ICommand OpenCloseDeleteCommentPopupCommand { get; }

        public ICommand OpenCloseConfirmationPopupCommand { get; }

        public ICommand DeleteCommentCommand { get; }

        public ICommand SwipeStartedCommand { get; }

        public ICommand OpenCloseLikedUsersCommand { get; }

        /// <summary>
        /// Loads the area's feed and the user's stats; a refresh keeps the open comments and the selection.
        /// </summary>
        public async Task PopulateListAsync(bool isRefresh)
        {
            await LoadFromServerAsync(async () =>
            {
                var items = await api.GetFeedAsync(Settings.WorkAreaId);
                MyEzFeedStats = await api.GetFeedStatsAsync(Settings.WorkAreaId);
                // Only items with no ParentId are posts. A comment whose ParentId matches no post
                // in this list is never shown.
                var posts = items.Where(i => i.ParentId == null).OrderByDescending(i => i.CreatedAt).ToList();
                foreach (var post in posts)
                    post.Comments.AddRange(items.Where(i => i.ParentId == post.Id).OrderBy(i => i.CreatedAt));
                // A first load collapses every thread; a refresh keeps the ones the user had open.
                if (!isRefresh)
                    openThreads.Clear();
                FeedList = posts;
                ShowMessages();
                // The selection is found again by id among the fresh items. It becomes null if
                // that item is gone or nothing was selected.
                SelectedFactoryUpdate = items.FirstOrDefault(i => i.Id == SelectedFactoryUpdate?.Id);
            });
        }

        /// <summary>
        /// A modal shown over the page takes the place of the page's own popups: they close.
        /// </summary>
        public Task CheckSafeNavigationAsync(NavigationTypes navigationType)
        {
            // A chained assignment: all four popups close together.
            if (navigationType == NavigationTypes.Modal)
                IsAddCommentPopupOpen = IsConfirmationPopupOpen = IsEditDeletePopupOpen = IsLikedUserPopupOpen = false;
            return Task.CompletedTask;
        }

        /// <summary>
        /// Example: posts A (id 1, two comments) and B (id 2), with openThreads {1}, give A, its
        /// two comments, then B.
        /// </summary>
        private void ShowMessages() =>
            FactoryUpdateMessages = FeedList.SelectMany(p => new[] { p }.Concat(openThreads.Contains(p.Id) ? p.Comments : Enumerable.Empty<FeedMessageItem>())).ToList();

        private void ToggleComments(FeedMessageItem item)
        {
            // Tapping a comment toggles the thread of its post, not an id of its own.
            var post = item.ParentId ?? item.Id;
            // Remove returns false when the id was absent, so the id is added: one tap opens and
            // the next closes.
            if (!openThreads.Remove(post))
                openThreads.Add(post);
            ShowMessages();
        }

        private void OpenEditor(FeedMessageItem item)
        {
            NewItem = item;
            IsAddCommentPopupOpen = true;
        }

        private async Task SubmitAsync(FeedMessageItem item)
        {
            IsAddCommentPopupOpen = false;
            // Opens the thread before the refresh, so a new or changed comment shows right away.
            if (item.ParentId != null)
                openThreads.Add(item.ParentId.Value);
            await ChangeAsync(() => api.SaveFeedItemAsync(item));
        }

        /// <summary>
        /// Stores the change on the server, then shows the feed as the server has it now.
        /// </summary>
        private async Task ChangeAsync(Func<Task> change)
        {
            try
            {
                // Only an HttpRequestException is caught and reported; any other exception escapes
                // before the reload.
                await change();
            }
            catch (HttpRequestException)
            {
                await DisplayMessageAsync("BASE_TEXT_CONNECTION_ERROR");
            }

            // Runs after a connection error too, so the feed shows what the server actually holds.
            await PopulateListAsync(true);
        }

        /// <summary>
        /// Closes the list of who liked the post; with no popup open, leaves the feed.
        /// </summary>
        private async Task CancelAsync()
        {
            // The likers popup is the only popup Cancel closes. Otherwise Cancel leaves the page
            // even if another popup is open.
            if (IsLikedUserPopupOpen)
                IsLikedUserPopupOpen = false;
            else
                await NavigationService.PopAsync();
        }
    }
}
