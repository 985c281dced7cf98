using MIDALIA.Core.Interfaces;
using MIDALIA.Core.ViewModels.Base;

namespace MIDALIA.Core.ViewModels
{
    /// <summary>
    /// The full-screen video: the shared player shows it; back closes it.
    /// </summary>
    public class VideoPlayerViewModel : BaseViewModel
    {
        public VideoPlayerViewModel(INavigationService navigationService) : base(navigationService)
        {
        }
    }
}
