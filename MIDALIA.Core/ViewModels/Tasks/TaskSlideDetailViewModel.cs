/*
 * Holds the task that a detail page shows, taken from Init's parameter.
 */
using System.Threading.Tasks;
using MIDALIA.Core.Interfaces;
using MIDALIA.Core.Models.Tasks;
using MIDALIA.Core.ViewModels.Base;

namespace MIDALIA.Core.ViewModels.Tasks
{
    /// <summary>
    /// A task's detail: its picture or video, description, dates and comment.
    /// </summary>
    public class TaskSlideDetailViewModel : BaseViewModel
    {
        private BasicTaskModel selectedTask;

        public TaskSlideDetailViewModel(INavigationService navigationService) : base(navigationService)
        {
        }

        public BasicTaskModel SelectedTask { get => selectedTask; set => SetProperty(ref selectedTask, value); }

        public bool AreDatesVisible => true;

        public override Task Init(object parameter = null)
        {
            // Any other parameter leaves SelectedTask null rather than throwing.
            SelectedTask = parameter as BasicTaskModel;
            return base.Init(parameter);
        }
    }
}
