/*
 * Lists, for one task, the unresolved actions and the comments of every task in the work area that
 * shares its template, with a two-entry segment control switching between the two lists. Init
 * stores the task and loads. Each refresh fetches the area's tasks and keeps those with the same
 * TemplateId, then fetches the area's actions and keeps the unresolved ones linked to those tasks.
 * Comments are mapped to their own task in commentTasks, so a tapped comment opens that task's
 * comment page. Resolving an action calls the server and then refreshes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Input;
using MIDALIA.Core.ApiHandlers;
using MIDALIA.Core.Classes;
using MIDALIA.Core.Extensions;
using MIDALIA.Core.Interfaces;
using MIDALIA.Core.Models.Actions;
using MIDALIA.Core.Models.Comments;
using MIDALIA.Core.Models.Tasks;
using MIDALIA.Core.ViewModels.Base;
using MIDALIA.Core.ViewModels.Tasks;
using Xamarin.Forms;

namespace MIDALIA.Core.ViewModels
{
    /// <summary>
    /// The open actions and the comments of a task's template (its tasks in the work area), one
    /// segment each; an action opens its conversation, a comment its task's comment page, and a new
    /// action or comment is made for the task.
    /// </summary>
    public class ActionOpenActionsViewModel : BaseViewModel
    {
        /// <summary>
        /// Segment indexes, matching the order of the titles built in the constructor.
        /// </summary>
        private const int ActionsSegment = 0, CommentsSegment = 1;
        private readonly ApiClient api;
        private BasicTaskModel task;
        private List<string> segments;
        private int selectedSegmentIndex;
        private List<BasicActionsModel> actions = new List<BasicActionsModel>();
        private List<CommentModel> comments = new List<CommentModel>();
        /// <summary>
        /// Maps each listed comment to the task it belongs to. CommentTapCommand looks the tapped
        /// comment up here, so the item must come from the current Comments list, which is rebuilt
        /// from this dictionary on each refresh.
        /// </summary>
        private Dictionary<CommentModel, BasicTaskModel> commentTasks = new Dictionary<CommentModel, BasicTaskModel>();

        public ActionOpenActionsViewModel(INavigationService navigationService, ApiClient api) : base(navigationService)
        {
            this.api = api;
            // Titles in index order: ActionsSegment first, CommentsSegment second.
            segments = new List<string> { "OPEN_ACTIONS_SEGMENT_ACTIONS".GetValueFromDictionary(), "OPEN_ACTIONS_SEGMENT_COMMENTS".GetValueFromDictionary() };
            RefreshCommand = new Command(async () => await RefreshAsync());
            NavigateToConversationCommand = new Command<BasicActionsModel>(async action => await NavigationService.NavigateToAsync<ActionConversationViewModel>(action));
            ActionSolvedCommand = new Command<BasicActionsModel>(async action => await ResolveAsync(action));
            CommentTapCommand = new Command<CommentModel>(async comment => await NavigationService.NavigateToAsync<TaskCommentEditViewModel>(commentTasks[comment]));
            // The new-action page gets only the task's id, while the comment page below gets the
            // task model itself.
            NewActionCommand = new Command(async () => await NavigationService.NavigateToAsync<ActionNewViewModel>(task.Id));
            NewCommentCommand = new Command(async () => await NavigationService.NavigateToAsync<TaskCommentEditViewModel>(task));
        }

        public List<string> Segments { get => segments; set => SetProperty(ref segments, value); }

        public int SelectedSegmentIndex
        {
            get => selectedSegmentIndex;
            set
            {
                // HasItems depends on which segment shows, so a segment change raises it along
                // with both visibility flags.
                SetProperty(ref selectedSegmentIndex, value);
                OnPropertyChanged(nameof(ActionsVisible));
                OnPropertyChanged(nameof(CommentsVisible));
                OnPropertyChanged(nameof(HasItems));
            }
        }

        public bool ActionsVisible => SelectedSegmentIndex == ActionsSegment;

        public bool CommentsVisible => SelectedSegmentIndex == CommentsSegment;

        /// <summary>
        /// Counts only the shown segment: with segment 1 selected and no comments, this is false
        /// even when actions exist.
        /// </summary>
        public bool HasItems => ActionsVisible ? Actions.Any() : Comments.Any();

        /// <summary>
        /// Setting either list raises HasItems too, since HasItems may be counting that list.
        /// </summary>
        public List<BasicActionsModel> Actions { get => actions; private set { SetProperty(ref actions, value); OnPropertyChanged(nameof(HasItems)); } }

        public List<CommentModel> Comments { get => comments; private set { SetProperty(ref comments, value); OnPropertyChanged(nameof(HasItems)); } }

        public bool CanAddAction => true;

        /// <summary>
        /// A task holds one comment: it is added while the task has none.
        /// </summary>
        public bool CanAddComment => task?.HasComment == false;

        public ICommand RefreshCommand { get; }

        public ICommand NavigateToConversationCommand { get; }

        public ICommand ActionSolvedCommand { get; }

        public ICommand CommentTapCommand { get; }

        public ICommand NewActionCommand { get; }

        public ICommand NewCommentCommand { get; }

        /// <summary>
        /// The parameter is the task (BasicTaskModel).
        /// </summary>
        public override async Task Init(object parameter = null)
        {
            // task must be set before RefreshAsync, which reads its TemplateId and Id.
            task = (BasicTaskModel)parameter;
            Title = task.Name;
            await RefreshAsync();
            await base.Init(parameter);
        }

        /// <summary>
        /// Coming back from a new action or comment lists them again.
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
                // Sibling tasks: the area's tasks with this task's template, this task included.
                var tasks = (await api.GetTasksAsync(Settings.WorkAreaId)).Where(t => t.TemplateId == task.TemplateId).ToList();
                var taskIds = tasks.Select(t => t.Id).ToList();
                // Keeps only actions that are not resolved and whose TaskId is set and belongs to
                // a sibling task; actions without a TaskId are dropped.
                Actions = (await api.GetActionsAsync(Settings.WorkAreaId)).Where(a => !a.IsResolved && a.TaskId.HasValue && taskIds.Contains(a.TaskId.Value)).Select(BasicActionsModel.From).ToList();
                // One entry per sibling task that has a comment. For the current task the stored
                // model is reused; other tasks get a new model carrying their id, template, name
                // and comment.
                commentTasks = tasks.Where(t => t.Comment != null).ToDictionary(
                    t => CommentModel.From(t.Comment),
                    t => t.Id == task.Id ? task : new BasicTaskModel { Id = t.Id, TemplateId = t.TemplateId, Name = t.Name, Comment = CommentModel.From(t.Comment) });
                // Comments is built from the dictionary's own keys, so each list item is a key
                // that CommentTapCommand can find.
                Comments = commentTasks.Keys.ToList();
                // CanAddComment reads task.HasComment rather than the loaded lists; raising it
                // here makes the view read it again after each load.
                OnPropertyChanged(nameof(CanAddComment));
            });
        }

        private async Task ResolveAsync(BasicActionsModel action)
        {
            try
            {
                // Reloading drops the solved action, because the refresh keeps only unresolved
                // actions.
                await api.ResolveActionAsync(action.Id);
                await RefreshAsync();
            }
            catch (HttpRequestException)
            {
                // Only HttpRequestException is caught, and the list stays as it was.
                await DisplayMessageAsync("BASE_TEXT_CONNECTION_ERROR");
            }
        }
    }
}
