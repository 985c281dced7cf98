using System.Threading.Tasks;
using MIDALIA.Core.Interfaces;
using MIDALIA.Core.Models.Tasks;
using MIDALIA.Core.ViewModels.Base;

namespace MIDALIA.Core.ViewModels
{
    /// <summary>
    /// A task template's picture full screen, with its name and description.
    /// </summary>
    public class ActionTaskTemplateFullDetailViewModel : BaseViewModel
    {
        private BasicTaskModel selectedTask;

        public ActionTaskTemplateFullDetailViewModel(INavigationService navigationService) : base(navigationService)
        {
        }

        public BasicTaskModel SelectedTask { get => selectedTask; private set => SetProperty(ref selectedTask, value); }

        /// <summary>
        /// The parameter is the task template (BasicTaskModel).
        /// </summary>
        public override Task Init(object parameter = null)
        {
            SelectedTask = (BasicTaskModel)parameter;
            return base.Init(parameter);
        }
    }
}
