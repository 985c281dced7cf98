using MIDALIA.Core.Interfaces;
using MIDALIA.Core.ViewModels.Base;

namespace MIDALIA.Core.ViewModels
{
    /// <summary>
    /// The area's tasks of a period.
    /// </summary>
    public class TaskListViewModel : BaseViewModel
    {
        public TaskListViewModel(INavigationService navigationService) : base(navigationService)
        {
        }
    }
}
