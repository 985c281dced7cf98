using System.Threading.Tasks;
using MIDALIA.Core.ViewModels.Base;

namespace MIDALIA.Core.Interfaces
{
    /// <summary>
    /// View-model-first navigation: the platform shows the page of each view model.
    /// </summary>
    public interface INavigationService
    {
        Task NavigateToAsync<TViewModel>(object parameter = null) where TViewModel : BaseViewModel;

        /// <summary>
        /// Shows the view model's page as the only page, as after login or logout.
        /// </summary>
        Task SetRootAsync<TViewModel>(object parameter = null) where TViewModel : BaseViewModel;

        Task PopAsync();

        /// <summary>
        /// Pops the pages down to the one that the view model's page was opened from, as a job
        /// done there leaves its pages.
        /// </summary>
        Task PopToOpenerAsync<TViewModel>() where TViewModel : BaseViewModel;
    }
}
