/*
 * Drives the signing page for a checklist or an audit; subclasses pick the server kind and what
 * shows after signing. Init takes the Checklist, builds the SignatureHelper from its
 * double-signature flag and loads the possible co-signers. The popup edits a copy of the confirmed
 * co-signers, and that copy replaces them only on submit. Setting IsBusy to true starts the
 * submit, which sends the user's name and the co-signers' names, pops back to the checklist's
 * opener and hands the signed checklist to ShowSignedAsync.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Input;
using MIDALIA.Api.Models.Checklists;
using MIDALIA.Core.ApiHandlers;
using MIDALIA.Core.Classes;
using MIDALIA.Core.Helpers;
using MIDALIA.Core.Interfaces;
using MIDALIA.Core.Models.Users;
using Xamarin.Forms;

namespace MIDALIA.Core.ViewModels.Base
{
    /// <summary>
    /// Signing a checklist or an audit: the user signs, a second signer where the template asks
    /// for two signatures, and co-signers picked in the popup with the autocomplete. The
    /// signature control sets IsBusy when its sign button is pressed: that submits the
    /// signatures once ButtonEnabled says every signature is drawn.
    /// </summary>
    public abstract class BaseSignViewModel : BaseViewModel
    {
        private readonly ApiClient api;
        private bool isUserPopupOpen;
        private List<UserProfileModel> users;
        private string autoCompleteText;
        private string coSignerName;
        private bool buttonEnabled;
        private SignatureHelper signatureHelper;
        /// <summary>
        /// The co-signers last confirmed in the popup; it stays empty until SubmitUserPopupCommand
        /// runs, and SubmitAsync signs with these names whenever there are any.
        /// </summary>
        private List<UserProfileModel> coSigners = new List<UserProfileModel>();

        protected BaseSignViewModel(INavigationService navigationService, ApiClient api) : base(navigationService)
        {
            this.api = api;
            OpenUserPopupCommand = new Command(() =>
            {
                // The popup edits a copy, so closing it without submitting leaves the confirmed
                // co-signers unchanged; the explicit notify is needed because PopupUsers' private
                // setter raises nothing.
                PopupUsers = new ObservableCollection<UserProfileModel>(coSigners);
                OnPropertyChanged(nameof(PopupUsers));
                IsUserPopupOpen = true;
            });
            CloseUserPopupCommand = new Command(() => IsUserPopupOpen = false);
            SubmitUserPopupCommand = new Command(() =>
            {
                coSigners = PopupUsers.ToList();
                // Joins the full names with commas, for example "A, B" for two co-signers.
                CoSignerName = string.Join(", ", coSigners.Select(u => u.FullName));
                IsUserPopupOpen = false;
            });
            AutoCompleteSelectedCommand = new Command<object>(AddPopupUser);
            RemoveUserCommand = new Command<UserProfileModel>(user => PopupUsers.Remove(user));
            // Only a change to true starts a submit; SubmitAsync later sets IsBusy back to false,
            // which runs this handler again but does nothing.
            PropertyChanged += async (sender, e) =>
            {
                if (e.PropertyName == nameof(IsBusy) && IsBusy)
                    await SubmitAsync();
            };
        }

        /// <summary>
        /// "checklists" or "audits".
        /// </summary>
        protected abstract string Kind { get; }

        protected Checklist Checklist { get; private set; }

        public SignatureHelper SignatureHelper { get => signatureHelper; private set => SetProperty(ref signatureHelper, value); }

        public string Fullname => Settings.FullName;

        public string CoSignerName { get => coSignerName; set => SetProperty(ref coSignerName, value); }

        /// <summary>
        /// True once every signature the page asks for is drawn; submitting waits for it.
        /// </summary>
        public bool ButtonEnabled { get => buttonEnabled; set => SetProperty(ref buttonEnabled, value); }

        public bool IsUserPopupOpen { get => isUserPopupOpen; set => SetProperty(ref isUserPopupOpen, value); }

        public List<UserProfileModel> Users { get => users; private set => SetProperty(ref users, value); }

        public string AutoCompleteText { get => autoCompleteText; set => SetProperty(ref autoCompleteText, value); }

        public ObservableCollection<UserProfileModel> PopupUsers { get; private set; } = new ObservableCollection<UserProfileModel>();

        public ICommand OpenUserPopupCommand { get; }

        public ICommand CloseUserPopupCommand { get; }

        public ICommand SubmitUserPopupCommand { get; }

        public ICommand AutoCompleteSelectedCommand { get; }

        public ICommand RemoveUserCommand { get; }

        /// <param name="parameter">the Checklist to sign</param>
        public override async Task Init(object parameter = null)
        {
            Checklist = (Checklist)parameter;
            // The parameter must be a Checklist or the cast throws; the helper gets a callback
            // that clears ButtonEnabled.
            SignatureHelper = new SignatureHelper(Checklist.IsDoubleSignatureRequired, () => ButtonEnabled = false);
            try
            {
                // On a lost connection Users stays as it was, the message shows, and Init still
                // completes.
                Users = await api.GetCoSignersAsync(Kind, Checklist.Id);
            }
            catch (HttpRequestException)
            {
                await DisplayMessageAsync("BASE_TEXT_CONNECTION_ERROR");
            }
            await base.Init(parameter);
        }

        /// <summary>
        /// Shows what the signing leads to, once the page and the checklist's pages are gone.
        /// </summary>
        protected abstract Task ShowSignedAsync(Checklist signed);

        /// <summary>
        /// The autocomplete's selection (its event's Value) joins the popup's list once.
        /// </summary>
        private void AddPopupUser(object selection)
        {
            // Takes either a user itself or an object whose Value property holds one; anything
            // else, or null, adds nobody but still clears the typed text.
            var user = selection as UserProfileModel ?? selection?.GetType().GetProperty("Value")?.GetValue(selection) as UserProfileModel;
            if (user != null && !PopupUsers.Contains(user))
                PopupUsers.Add(user);
            AutoCompleteText = null;
        }

        private async Task SubmitAsync()
        {
            if (!ButtonEnabled)
            {
                // Resetting IsBusy lets the next press raise the change again; left true, setting
                // it to true would not notify.
                IsBusy = false;
                return;
            }
            var names = new List<string> { Fullname };
            // The user's name always comes first: with co-signers [A, B] the list is [Fullname, A,
            // B]; with none, CoSignerName is added only when not blank, so a blank one gives just
            // [Fullname].
            names.AddRange(coSigners.Any() ? coSigners.Select(u => u.FullName) : new[] { CoSignerName }.Where(n => !string.IsNullOrWhiteSpace(n)));
            try
            {
                var signed = await api.SignChecklistAsync(Kind, Checklist.Id, names.Select(n => new Signature { SignedBy = n }).ToList());
                // Pops back to the checklist's opener before ShowSignedAsync, so the next page is
                // pushed from there; on a connection error neither runs and the page stays.
                await NavigationService.PopToOpenerAsync<BaseChecklistViewModel>();
                await ShowSignedAsync(signed);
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
