using MIDALIA.Core.Interfaces;
using MIDALIA.Core.ViewModels.Base;

namespace MIDALIA.Core.ViewModels.Tasks
{
    /// <summary>
    /// A task's comment: its text, tags and photos.
    /// </summary>
    public class TaskCommentEditViewModel : BaseViewModel
    {
        public TaskCommentEditViewModel(INavigationService navigationService) : base(navigationService)
        {
        }
    }
}
