using System.Threading.Tasks;
using MIDALIA.Core.Interfaces;
using MIDALIA.Core.ViewModels.Base;

namespace MIDALIA.Core.ViewModels
{
    /// <summary>
    /// The full-screen video: the shared player shows it; back closes it. Init takes the video.
    /// </summary>
    public class VideoPlayerViewModel : BaseViewModel
    {
        public VideoPlayerViewModel(INavigationService navigationService) : base(navigationService)
        {
        }

        public string Video { get; private set; }

        public override Task Init(object parameter = null)
        {
            Video = (string)parameter;
            return base.Init(parameter);
        }
    }
}
