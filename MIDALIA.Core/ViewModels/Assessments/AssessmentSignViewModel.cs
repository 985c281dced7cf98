using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using MIDALIA.Api.Models.Checklists;
using MIDALIA.Core.ApiHandlers;
using MIDALIA.Core.Classes;
using MIDALIA.Core.Helpers;
using MIDALIA.Core.Interfaces;
using MIDALIA.Core.ViewModels.Base;

namespace MIDALIA.Core.ViewModels.Assessments
{
    /// <summary>
    /// Signing an assessment: the assessor (the user) and the assessed, by name, both sign. The
    /// signature control sets IsBusy when its sign button is pressed: that completes the
    /// assessment once ButtonEnabled says both signatures are drawn; the completed assessments
    /// show next in place of the assessment's pages, the signed one selected. Init takes the
    /// assessment's id.
    /// </summary>
    public class AssessmentSignViewModel : BaseViewModel
    {
        private readonly ApiClient api;
        private int assessmentId;
        private string coSignerName;
        private bool buttonEnabled;

        public AssessmentSignViewModel(INavigationService navigationService, ApiClient api) : base(navigationService)
        {
            this.api = api;
            SignatureHelper = new SignatureHelper(true, () => ButtonEnabled = false);
            PropertyChanged += async (sender, e) =>
            {
                if (e.PropertyName == nameof(IsBusy) && IsBusy)
                    await SubmitAsync();
            };
        }

        public SignatureHelper SignatureHelper { get; }

        public string Fullname => Settings.FullName;

        /// <summary>
        /// The assessed.
        /// </summary>
        public string CoSignerName { get => coSignerName; set => SetProperty(ref coSignerName, value); }

        public bool ButtonEnabled { get => buttonEnabled; set => SetProperty(ref buttonEnabled, value); }

        public override Task Init(object parameter = null)
        {
            assessmentId = (int)parameter;
            return base.Init(parameter);
        }

        private async Task SubmitAsync()
        {
            if (!ButtonEnabled)
            {
                IsBusy = false;
                return;
            }
            try
            {
                var signed = await api.SignAssessmentAsync(assessmentId, CoSignerName, new List<Signature> { new Signature { SignedBy = Fullname }, new Signature { SignedBy = CoSignerName } });
                await NavigationService.PopToOpenerAsync<AssessmentInstructionItemsViewModel>();
                await NavigationService.NavigateToAsync<CompletedAssessmentsViewModel>(signed.Id);
            }
            catch (HttpRequestException)
            {
                await DisplayMessageAsync("BASE_TEXT_CONNECTION_ERROR");
            }
            finally
            {
                IsBusy = false;
            }
        }
    }
}
