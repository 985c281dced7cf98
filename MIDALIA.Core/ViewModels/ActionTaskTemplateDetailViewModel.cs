using System;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Input;
using MIDALIA.Api.Models.Enumerations;
using MIDALIA.Core.ApiHandlers;
using MIDALIA.Core.Classes;
using MIDALIA.Core.Interfaces;
using MIDALIA.Core.Models.Tasks;
using MIDALIA.Core.ViewModels.Base;
using MIDALIA.Core.ViewModels.Steps;
using Xamarin.Forms;

namespace MIDALIA.Core.ViewModels
{
    /// <summary>
    /// The task an action was made from, shown by its template: picture, name, description, the
    /// status the task was given, and its steps.
    /// </summary>
    public class ActionTaskTemplateDetailViewModel : BaseViewModel
    {
        private readonly ApiClient api;
        private TaskTemplateModel selectedTaskTemplate;

        public ActionTaskTemplateDetailViewModel(INavigationService navigationService, ApiClient api) : base(navigationService)
        {
            this.api = api;
            DetailCommand = new Command(async () => await NavigationService.NavigateToAsync<ActionTaskTemplateFullDetailViewModel>(SelectedTaskTemplate));
            StepsCommand = new Command<BasicTaskModel>(async task => await NavigationService.NavigateToAsync<StepsViewModel>(task));
        }

        public TaskTemplateModel SelectedTaskTemplate { get => selectedTaskTemplate; private set => SetProperty(ref selectedTaskTemplate, value); }

        /// <summary>
        /// Tasks are answered with thumbs; they have no score to colour.
        /// </summary>
        public ScoreTypeEnum ScoreType => ScoreTypeEnum.Thumbs;

        public Func<int, Color> ScoreColorCalculator => null;

        public ICommand DetailCommand { get; }

        public ICommand StepsCommand { get; }

        /// <summary>
        /// The parameter is the id of the action's task.
        /// </summary>
        public override async Task Init(object parameter = null)
        {
            try
            {
                var task = (await api.GetTasksAsync(Settings.WorkAreaId)).Single(t => t.Id == (int)parameter);
                Title = task.Name;
                SelectedTaskTemplate = new TaskTemplateModel(await api.GetTaskTemplateAsync(task.TemplateId), Settings.WorkAreaName) { FilterStatus = task.Status };
            }
            catch (HttpRequestException)
            {
                await DisplayMessageAsync("BASE_TEXT_CONNECTION_ERROR");
            }
            await base.Init(parameter);
        }
    }
}
