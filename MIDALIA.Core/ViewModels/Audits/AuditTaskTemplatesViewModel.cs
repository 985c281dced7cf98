/*
 * Makes the base checklist view model work on audits: Kind sends "audits" with each API call, and
 * SignAsync decides how a finished audit is signed. A required signature leads to the sign page
 * with the checklist; otherwise the audit is signed with an empty signature list, the navigation
 * goes back to the opener and the completed audit shows.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using MIDALIA.Api.Models.Checklists;
using MIDALIA.Core.ApiHandlers;
using MIDALIA.Core.Interfaces;
using MIDALIA.Core.Models.Tasks;
using MIDALIA.Core.ViewModels.Base;
using Xamarin.Forms;

namespace MIDALIA.Core.ViewModels.Audits
{
    /// <summary>
    /// Doing an audit; once signed, the completed audits show it.
    /// </summary>
    public class AuditTaskTemplatesViewModel : BaseChecklistViewModel
    {
        public AuditTaskTemplatesViewModel(INavigationService navigationService, ApiClient api) : base(navigationService, api)
        {
            // AuditSlideViewModel.Init casts its parameter to this exact tuple of view model and
            // item.
            NavigateToSlideCommand = new Command<BasicTaskTemplateModel>(async item => await NavigationService.NavigateToAsync<AuditSlideViewModel>((this, item)));
        }

        /// <summary>
        /// A tap on an item's tile shows the items as cards, from that one.
        /// </summary>
        public ICommand NavigateToSlideCommand { get; }

        protected override string Kind => "audits";

        protected override async Task SignAsync(Checklist done)
        {
            if (done.IsSignatureRequired)
            {
                await NavigationService.NavigateToAsync<AuditSignViewModel>(done);
                return;
            }
            // An empty signature list signs the audit without any signer.
            await Api.SignChecklistAsync(Kind, done.Id, new List<Signature>());
            // The audit pages are left first, so the completed audit opens from the opener and not
            // on top of the finished audit.
            await NavigationService.PopToOpenerAsync<BaseChecklistViewModel>();
            await NavigationService.NavigateToAsync<CompletedAuditViewModel>(done.Id);
        }
    }
}
