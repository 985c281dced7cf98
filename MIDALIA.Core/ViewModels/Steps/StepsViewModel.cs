/*
 * Shows a task's steps as cards of two. Init reads the name and template id from the
 * BasicTaskModel parameter, loads that template's steps sorted by Index and pairs them into
 * TaskTuples. The flat sorted list stays in the steps field, so DetailCommand can open
 * ItemsDetailViewModel with the whole list and the tapped step, and a swipe moves through every
 * step, not only the two on the card.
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
using MIDALIA.Core.Models.Steps;
using MIDALIA.Core.Models.Tasks;
using MIDALIA.Core.ViewModels.Base;
using MIDALIA.Core.ViewModels.Shared;
using Xamarin.Forms;

namespace MIDALIA.Core.ViewModels.Steps
{
    /// <summary>
    /// A task's steps, two to a card; a tap on a step opens its detail. Init takes the task
    /// (BasicTaskModel).
    /// </summary>
    public class StepsViewModel : BaseViewModel
    {
        private readonly ApiClient api;
        private string name;
        /// <summary>
        /// Starts empty so DetailCommand has a list to pass even if loading fails.
        /// </summary>
        private List<StepModel> steps = new List<StepModel>();
        private List<Tuple<StepModel, StepModel>> taskTuples;
        private Tuple<StepModel, StepModel> selectedTuple;
        private int currentIndex;

        public StepsViewModel(INavigationService navigationService, ApiClient api) : base(navigationService)
        {
            this.api = api;
            // Passes a (list, item) tuple, the form ItemsDetailViewModel.Init matches for the
            // swipeable case.
            DetailCommand = new Command<StepModel>(async step => await NavigationService.NavigateToAsync<ItemsDetailViewModel>((steps, step)));
        }

        public string Name { get => name; set => SetProperty(ref name, value); }

        public List<Tuple<StepModel, StepModel>> TaskTuples { get => taskTuples; set => SetProperty(ref taskTuples, value); }

        public Tuple<StepModel, StepModel> SelectedTuple { get => selectedTuple; set => SetProperty(ref selectedTuple, value); }

        public int CurrentIndex { get => currentIndex; set => SetProperty(ref currentIndex, value); }

        public ICommand DetailCommand { get; }

        public override async Task Init(object parameter = null)
        {
            var task = (BasicTaskModel)parameter;
            // The title shows the work area; the task's own name goes to Name.
            Title = Settings.WorkAreaName;
            Name = task.Name;
            try
            {
                // Steps are sorted by Index, so card order does not depend on the order the server
                // returns them in.
                steps = (await api.GetStepsAsync(task.TemplateId)).OrderBy(s => s.Index).ToList();
                TaskTuples = Pair(steps);
            }
            catch (HttpRequestException)
            {
                await DisplayMessageAsync("BASE_TEXT_CONNECTION_ERROR");
            }
            await base.Init(parameter);
        }

        /// <summary>
        /// The steps two by two; the last card holds one step when their number is odd.
        /// </summary>
        private static List<Tuple<StepModel, StepModel>> Pair(IList<StepModel> steps) =>
            Enumerable.Range(0, (steps.Count + 1) / 2)
                .Select(i => Tuple.Create(steps[2 * i], 2 * i + 1 < steps.Count ? steps[2 * i + 1] : null))
                .ToList();
    }
}
