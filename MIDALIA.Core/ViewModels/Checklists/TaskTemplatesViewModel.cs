/*
 * Works through a checklist through the base class, which calls SignAsync when it is done; Kind
 * picks the server route for signing and for the PDF.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using MIDALIA.Api.Models.Checklists;
using MIDALIA.Core.ApiHandlers;
using MIDALIA.Core.Interfaces;
using MIDALIA.Core.ViewModels.Base;

namespace MIDALIA.Core.ViewModels.Checklists
{
    /// <summary>
    /// Doing a checklist; signing it shows its PDF.
    /// </summary>
    public class TaskTemplatesViewModel : BaseChecklistViewModel
    {
        public TaskTemplatesViewModel(INavigationService navigationService, ApiClient api) : base(navigationService, api)
        {
        }

        protected override string Kind => "checklists";

        /// <summary>
        /// Checklists that need a signature go to the sign page and stop there. Others are signed
        /// with an empty signature list, the stack pops back to the page that opened them, and only
        /// then does the PDF open on top.
        /// </summary>
        protected override async Task SignAsync(Checklist done)
        {
            if (done.IsSignatureRequired)
            {
                await NavigationService.NavigateToAsync<ChecklistSignViewModel>(done);
                return;
            }
            await Api.SignChecklistAsync(Kind, done.Id, new List<Signature>());
            await NavigationService.PopToOpenerAsync<BaseChecklistViewModel>();
            await NavigationService.NavigateToAsync<ChecklistPdfViewModel>((Kind, done.Id));
        }
    }
}
