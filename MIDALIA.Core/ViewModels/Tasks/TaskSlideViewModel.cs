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
using MIDALIA.Core.Models.Tasks;
using MIDALIA.Core.Models.Tasks.Properties;
using MIDALIA.Core.ViewModels.Base;
using Xamarin.Forms;

namespace MIDALIA.Core.ViewModels.Tasks
{
    /// <summary>
    /// The task slide: the list's tasks one at a time, swiped with the pager, each with its status
    /// buttons, its detail and its steps.
    /// </summary>
    public class TaskSlideViewModel : BaseTaskViewModel
    {
        private BasicTaskModel selectedTask;
        private BaseTaskPropertyEditViewModel selectedProperty;
        private bool isPropertyPopupOpen;
        private List<BasicTaskModel> tasks = new List<BasicTaskModel>();

        public TaskSlideViewModel(INavigationService navigationService, ApiClient api) : base(navigationService, api)
        {
            TaskFilterControl = new FilterControl<TaskStatusEnum, BasicTaskModel>(t => t.FilterStatus, t => t.Name, new[]
            {
                new StatusModel<TaskStatusEnum> { Status = TaskStatusEnum.Ok, Color = "GreenColor" },
                new StatusModel<TaskStatusEnum> { Status = TaskStatusEnum.NotOk, Color = "RedColor" },
                new StatusModel<TaskStatusEnum> { Status = TaskStatusEnum.Skipped, Color = "SkippedColor" },
                new StatusModel<TaskStatusEnum> { Status = TaskStatusEnum.Todo, Color = "DarkGreyColor1" }
            });
            FilterCommand = new Command<TaskStatusEnum>(status =>
            {
                TaskFilterControl.FilterByStatus(status);
                SelectedTask = TaskFilterControl.FilteredList.FirstOrDefault();
            });
            SelectionChangedCommand = new Command<string>(Swipe);
            OpenPopupCommand = new Command<BaseTaskPropertyEditViewModel>(property =>
            {
                SelectedProperty = property;
                IsPropertyPopupOpen = true;
            });
            SlideDetailCommand = new Command(async () => await NavigationService.NavigateToAsync<TaskSlideDetailViewModel>(SelectedTask));
            EditTaskCommand = new Command(async () => await NavigationService.NavigateToAsync<Editing.EditTaskViewModel>(SelectedTask));
        }

        public FilterControl<TaskStatusEnum, BasicTaskModel> TaskFilterControl { get; }

        public ICommand FilterCommand { get; }

        /// <summary>
        /// "Left" shows the next task, "Right" the one before.
        /// </summary>
        public ICommand SelectionChangedCommand { get; }

        public ICommand SlideDetailCommand { get; }

        public ICommand EditTaskCommand { get; }

        /// <summary>
        /// Only a user who may change tasks sees the edit button.
        /// </summary>
        public bool EditTaskButtonIsVisible => UserSettings.RoleType != RoleTypeEnum.Basic;

        /// <summary>
        /// Opens the property popup on the tapped property tile.
        /// </summary>
        public ICommand OpenPopupCommand { get; }

        public BaseTaskPropertyEditViewModel SelectedProperty { get => selectedProperty; set => SetProperty(ref selectedProperty, value); }

        public bool IsPropertyPopupOpen { get => isPropertyPopupOpen; set => SetProperty(ref isPropertyPopupOpen, value); }

        /// <summary>
        /// Tasks link to no deep link here.
        /// </summary>
        public bool DeeplinkButtonVisible => false;

        public override BasicTaskModel SelectedTask
        {
            get => selectedTask;
            set
            {
                if (selectedTask != null)
                    selectedTask.IsSelected = false;
                SetProperty(ref selectedTask, value);
                if (value != null)
                    value.IsSelected = true;
                OnPropertyChanged(nameof(Pager));
                LoadSteps(value);
                value?.MakePropertyList(Api, () => IsPropertyPopupOpen = false);
            }
        }

        /// <summary>
        /// The place of the task among the shown ones, as "2 / 5".
        /// </summary>
        public string Pager
        {
            get
            {
                var shown = TaskFilterControl.FilteredList.ToList();
                return shown.Count == 0 ? string.Empty : $"{shown.IndexOf(SelectedTask) + 1} / {shown.Count}";
            }
        }

        /// <summary>
        /// The slide asks nothing before a skip or about a picture proof: its page has no such popups.
        /// </summary>
        protected override bool AsksBeforeSkip => false;

        protected override bool AsksAboutPictureProof => false;

        /// <summary>
        /// Opens with the list's tasks and the one tapped.
        /// </summary>
        public override async Task Init(object parameter = null)
        {
            if (parameter is (List<BasicTaskModel> list, BasicTaskModel task))
            {
                tasks = list;
                TaskFilterControl.SetItems(tasks);
                SelectedTask = task;
            }
            await base.Init(parameter);
        }

        /// <summary>
        /// Loads the steps of the task's template the first time the task is shown.
        /// </summary>
        private async void LoadSteps(BasicTaskModel task)
        {
            if (task == null || task.Steps != null)
                return;
            try
            {
                task.Steps = await Api.GetStepsAsync(task.TemplateId);
            }
            catch (HttpRequestException)
            {
                await DisplayMessageAsync("BASE_TEXT_CONNECTION_ERROR");
            }
        }

        private void Swipe(string direction)
        {
            var shown = TaskFilterControl.FilteredList.ToList();
            var index = shown.IndexOf(SelectedTask) + (direction == "Left" ? 1 : -1);
            if (index >= 0 && index < shown.Count)
                SelectedTask = shown[index];
        }

        protected override void OnStatusChanged()
        {
            TaskFilterControl.SetItems(tasks);
            OnPropertyChanged(nameof(Pager));
        }
    }
}
