using System.Threading.Tasks;
using MIDALIA.Api.Models.Checklists;
using MIDALIA.Core.ApiHandlers;
using MIDALIA.Core.Interfaces;
using MIDALIA.Core.ViewModels.Base;

namespace MIDALIA.Core.ViewModels
{
    /// <summary>
    /// Signing an audit; the completed audits show next, the signed one selected.
    /// </summary>
    public class AuditSignViewModel : BaseSignViewModel
    {
        public AuditSignViewModel(INavigationService navigationService, ApiClient api) : base(navigationService, api)
        {
        }

        protected override string Kind => "audits";

        protected override Task ShowSignedAsync(Checklist signed) => NavigationService.NavigateToAsync<CompletedAuditViewModel>(signed.Id);
    }
}
