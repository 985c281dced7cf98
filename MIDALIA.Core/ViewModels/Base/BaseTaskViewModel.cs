using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Input;
using MIDALIA.Api.Models.Enumerations;
using MIDALIA.Api.Models.Tasks;
using MIDALIA.Core.ApiHandlers;
using MIDALIA.Core.Interfaces;
using MIDALIA.Core.Models.Tasks;
using MIDALIA.Core.ViewModels.Tasks;
using Xamarin.Forms;

namespace MIDALIA.Core.ViewModels.Base
{
    /// <summary>
    /// What the task pages share: giving a task the status OK, not OK or skipped (stored on the
    /// server), asking whether a picture proof stays when its task's status changes, asking before
    /// a skip, and the popup that adds an action or a comment to a task.
    /// </summary>
    public abstract class BaseTaskViewModel : BaseViewModel
    {
        private bool isActionPopupOpen;
        private bool isChangeStatusPopupOpen;
        private bool isSkipTaskPopupOpen;
        private BasicTaskModel pendingTask;
        private TaskStatusEnum pendingStatus;

        protected BaseTaskViewModel(INavigationService navigationService, ApiClient api) : base(navigationService)
        {
            Api = api;
            TaskOkCommand = new Command<BasicTaskModel>(async task => await RequestStatusAsync(task ?? SelectedTask, TaskStatusEnum.Ok));
            TaskNotOkCommand = new Command<BasicTaskModel>(async task => await RequestStatusAsync(task ?? SelectedTask, TaskStatusEnum.NotOk));
            TaskSkippedCommand = new Command<BasicTaskModel>(async task => await RequestStatusAsync(task ?? SelectedTask, TaskStatusEnum.Skipped));
            KeepButtonChangeStatusPopupCommand = new Command(async () => await ChangeStatusAsync(false));
            RemoveButtonChangeStatusPopupCommand = new Command(async () => await ChangeStatusAsync(true));
            CloseChangeStatusPopupCommand = new Command(() => IsChangeStatusPopupOpen = false);
            SubmitSkipTaskPopupCommand = new Command(async () =>
            {
                IsSkipTaskPopupOpen = false;
                await RequestStatusAsync(pendingTask, TaskStatusEnum.Skipped, true);
            });
            CloseSkipTaskPopupCommand = new Command(() => IsSkipTaskPopupOpen = false);
            ActionCommand = new Command<BasicTaskModel>(task =>
            {
                ActionTask = task ?? SelectedTask;
                IsActionPopupOpen = true;
            });
            NavigateToNewActionCommand = new Command(async () =>
            {
                IsActionPopupOpen = false;
                await NavigationService.NavigateToAsync<ActionNewViewModel>(ActionTask?.Id);
            });
            NavigateToNewCommentCommand = new Command(async () =>
            {
                IsActionPopupOpen = false;
                await NavigationService.NavigateToAsync<TaskCommentEditViewModel>(ActionTask);
            });
        }

        protected ApiClient Api { get; }

        /// <summary>
        /// The task that a command given no task works on.
        /// </summary>
        public virtual BasicTaskModel SelectedTask { get; set; }

        /// <summary>
        /// The task whose action button was tapped last.
        /// </summary>
        public BasicTaskModel ActionTask { get; private set; }

        public ICommand TaskOkCommand { get; }

        public ICommand TaskNotOkCommand { get; }

        public ICommand TaskSkippedCommand { get; }

        public ICommand ActionCommand { get; }

        public ICommand NavigateToNewActionCommand { get; }

        public ICommand NavigateToNewCommentCommand { get; }

        public ICommand KeepButtonChangeStatusPopupCommand { get; }

        public ICommand RemoveButtonChangeStatusPopupCommand { get; }

        public ICommand CloseChangeStatusPopupCommand { get; }

        public ICommand SubmitSkipTaskPopupCommand { get; }

        public ICommand CloseSkipTaskPopupCommand { get; }

        public bool IsActionPopupOpen { get => isActionPopupOpen; set => SetProperty(ref isActionPopupOpen, value); }

        public bool IsChangeStatusPopupOpen { get => isChangeStatusPopupOpen; set => SetProperty(ref isChangeStatusPopupOpen, value); }

        public bool IsSkipTaskPopupOpen { get => isSkipTaskPopupOpen; set => SetProperty(ref isSkipTaskPopupOpen, value); }

        /// <summary>
        /// True when the page asks before a task is skipped.
        /// </summary>
        protected virtual bool AsksBeforeSkip => true;

        /// <summary>
        /// True when the page asks whether a picture proof stays: the tablet's list has that popup.
        /// </summary>
        protected virtual bool AsksAboutPictureProof => Device.Idiom == TargetIdiom.Tablet;

        /// <summary>
        /// Gives the task the status; a skip is asked first, and a task with a picture proof asks
        /// whether the proof stays.
        /// </summary>
        private async Task RequestStatusAsync(BasicTaskModel task, TaskStatusEnum status, bool skipConfirmed = false)
        {
            if (task == null || task.FilterStatus == status)
                return;
            pendingTask = task;
            pendingStatus = status;
            if (status == TaskStatusEnum.Skipped && AsksBeforeSkip && !skipConfirmed)
                IsSkipTaskPopupOpen = true;
            else if (task.HasPictureProof && AsksAboutPictureProof)
                IsChangeStatusPopupOpen = true;
            else
                await SetStatusAsync(task, status, null, false);
        }

        private async Task ChangeStatusAsync(bool removePictureProof)
        {
            IsChangeStatusPopupOpen = false;
            await SetStatusAsync(pendingTask, pendingStatus, null, removePictureProof);
        }

        /// <summary>
        /// Stores the status on the server and shows it on the task.
        /// </summary>
        protected async Task SetStatusAsync(BasicTaskModel task, TaskStatusEnum status, string reason, bool removePictureProof)
        {
            try
            {
                var stored = await Api.SetTaskStatusAsync(task.Id, new TaskStatusChange { Status = status, Reason = reason, RemovePictureProof = removePictureProof });
                task.SkipReason = stored.SkipReason;
                task.PictureProof = stored.PictureProof;
                task.MarkedAt = stored.MarkedAt;
                task.FilterStatus = stored.Status;
                OnStatusChanged();
            }
            catch (HttpRequestException)
            {
                await DisplayMessageAsync("BASE_TEXT_CONNECTION_ERROR");
            }
        }

        protected virtual void OnStatusChanged() { }
    }
}
