/*
 * Binds the signing page to the server's "checklists" kind and opens the checklist's PDF once it
 * is signed.
 */
using System.Threading.Tasks;
using MIDALIA.Api.Models.Checklists;
using MIDALIA.Core.ApiHandlers;
using MIDALIA.Core.Interfaces;
using MIDALIA.Core.ViewModels.Base;

namespace MIDALIA.Core.ViewModels
{
    /// <summary>
    /// Signing a checklist; the signed checklist's PDF shows next.
    /// </summary>
    public class ChecklistSignViewModel : BaseSignViewModel
    {
        public ChecklistSignViewModel(INavigationService navigationService, ApiClient api) : base(navigationService, api)
        {
        }

        protected override string Kind => "checklists";

        /// <summary>
        /// The (kind, id) tuple matches the cast in ChecklistPdfViewModel.Init, so its types must
        /// stay string and int.
        /// </summary>
        protected override Task ShowSignedAsync(Checklist signed) => NavigationService.NavigateToAsync<ChecklistPdfViewModel>((Kind, signed.Id));
    }
}
