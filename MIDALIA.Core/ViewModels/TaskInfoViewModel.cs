using System.Linq;
using System.Net.Http;
using System.Windows.Input;
using MIDALIA.Core.ApiHandlers;
using MIDALIA.Core.Classes;
using MIDALIA.Core.Interfaces;
using MIDALIA.Core.ViewModels.Base;
using MIDALIA.Core.ViewModels.Shared;
using MIDALIA.Core.ViewModels.Steps;
using MIDALIA.Core.ViewModels.Tasks.CompletedTasks;
using Xamarin.Forms;

namespace MIDALIA.Core.ViewModels
{
    /// <summary>
    /// A task's detail on the tablet: its picture or video opens full screen, its score is stored
    /// as it changes, and its work instructions and steps open. Init takes the task.
    /// </summary>
    public class TaskInfoViewModel : BaseViewModel
    {
        private readonly ApiClient api;
        private CompletedTaskListItemViewModel task;

        public TaskInfoViewModel(INavigationService navigationService, ApiClient api) : base(navigationService)
        {
            this.api = api;
            DetailCommand = new Command<TaskInfoViewModel>(async viewModel =>
            {
                if (viewModel.Task.HasVideo)
                    await NavigationService.NavigateToAsync<VideoPlayerViewModel>(viewModel.Task.Video);
                else
                    await NavigationService.NavigateToAsync<ItemsDetailViewModel>(viewModel.Task);
            });
            DisplayCapturePictureCommand = new Command<int?>(async score => await StoreScoreAsync(score));
            WorkInstructionsCommand = new Command(async () => await NavigationService.NavigateToAsync<InstructionsItemsViewModel>(Task));
            StepsCommand = new Command<CompletedTaskListItemViewModel>(async item => await NavigationService.NavigateToAsync<StepsViewModel>(item));
            OpenActionsCommand = new Command(async () => await NavigationService.NavigateToAsync<ActionOpenActionsViewModel>(Task));
        }

        public CompletedTaskListItemViewModel Task { get => task; set => SetProperty(ref task, value); }

        /// <summary>
        /// Opens the picture or the video full screen; takes this view model.
        /// </summary>
        public ICommand DetailCommand { get; }

        /// <summary>
        /// Offers the camera for the task's picture proof and stores the score the score button was
        /// given with it.
        /// </summary>
        public ICommand DisplayCapturePictureCommand { get; }

        public ICommand WorkInstructionsCommand { get; }

        public ICommand StepsCommand { get; }

        /// <summary>
        /// The action count's tap: the open actions and comments of the task's template.
        /// </summary>
        public ICommand OpenActionsCommand { get; }

        /// <summary>
        /// Finds the task's steps and work instruction and makes its property tiles before it shows;
        /// the detail has no property popup to close.
        /// </summary>
        public override async System.Threading.Tasks.Task Init(object parameter = null)
        {
            var item = (CompletedTaskListItemViewModel)parameter;
            item.MakePropertyList(api, () => { });
            try
            {
                item.Steps ??= await api.GetStepsAsync(item.TemplateId);
                item.HasExtraInformation = (await api.GetInstructionsAsync(Settings.WorkAreaId, item.TemplateId)).Any();
            }
            catch (HttpRequestException)
            {
                await DisplayMessageAsync("BASE_TEXT_CONNECTION_ERROR");
            }
            Task = item;
            await base.Init(parameter);
        }

        /// <summary>
        /// Stores the score with the photo the camera takes as the task's picture proof; with none
        /// taken, the score alone.
        /// </summary>
        private async System.Threading.Tasks.Task StoreScoreAsync(int? score)
        {
            if (score == null)
                return;
            var photo = await DependencyService.Get<IPhotoCamera>().TakePhotoAsync();
            try
            {
                var pictureProof = photo == null ? null : await api.UploadMediaAsync(photo);
                await api.SetTaskScoreAsync(Task.Id, score.Value, pictureProof);
                Task.Score = score;
                Task.PictureProof = pictureProof ?? Task.PictureProof;
            }
            catch (HttpRequestException)
            {
                await DisplayMessageAsync("BASE_TEXT_CONNECTION_ERROR");
            }
        }
    }
}
