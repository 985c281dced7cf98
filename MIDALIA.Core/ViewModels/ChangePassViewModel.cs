/*
 * Validates the current password and a new password typed twice, then asks the server to change
 * it. A refused current password shows a message; a success broadcasts a translated notice and
 * leaves the page.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Input;
using MIDALIA.Core.ApiHandlers;
using MIDALIA.Core.Extensions;
using MIDALIA.Core.Interfaces;
using MIDALIA.Core.Models;
using MIDALIA.Core.ViewModels.Base;
using Xamarin.Forms;

namespace MIDALIA.Core.ViewModels
{
    /// <summary>
    /// Changes the password: the current one, and the new one typed twice alike.
    /// </summary>
    public class ChangePassViewModel : BaseViewModel
    {
        private readonly ApiClient api;
        private bool isLoading;

        public ChangePassViewModel(INavigationService navigationService, ApiClient api) : base(navigationService)
        {
            this.api = api;
            var newPassword = new ValidatableObject<string>().Rule(v => !string.IsNullOrEmpty(v), "VALIDATION_REQUIRED");
            // The repeat's rule reads the first field's value at the moment it validates, so "abc"
            // followed by "abd" fails with VALIDATION_PASSWORDS_DIFFER.
            NewPassword = Tuple.Create(newPassword, new ValidatableObject<string>().Rule(v => v == newPassword.Value, "VALIDATION_PASSWORDS_DIFFER"));
            ChangePassCommand = new Command(async () => await ChangePassAsync());
        }

        public ValidatableObject<string> CurrentPassword { get; } = new ValidatableObject<string>().Rule(v => !string.IsNullOrEmpty(v), "VALIDATION_REQUIRED");

        /// <summary>
        /// The new password and its repeat.
        /// </summary>
        public Tuple<ValidatableObject<string>, ValidatableObject<string>> NewPassword { get; }

        public bool IsLoading { get => isLoading; set => SetProperty(ref isLoading, value); }

        public ICommand ChangePassCommand { get; }

        private async Task ChangePassAsync()
        {
            // The single & runs all three validations, so every invalid field gets its message
            // instead of stopping at the first failure.
            var valid = CurrentPassword.Validate() & NewPassword.Item1.Validate() & NewPassword.Item2.Validate();
            // IsLoading blocks a second tap while a request is in flight.
            if (!valid || IsLoading)
                return;
            IsLoading = true;
            try
            {
                if (!await api.ChangePasswordAsync(CurrentPassword.Value, NewPassword.Item1.Value))
                {
                    // A false answer means the current password was wrong; the page stays, and
                    // finally still clears IsLoading.
                    await DisplayMessageAsync("EDIT_PROFILE_WRONG_PASSWORD");
                    return;
                }

                // Sent before the pop, on the "MessageCenter" channel, with the text already
                // translated.
                MessagingCenter.Send<object, string>(this, "MessageCenter", "EDIT_PROFILE_PASSWORD_CHANGED".GetValueFromDictionary());
                await NavigationService.PopAsync();
            }
            catch (HttpRequestException)
            {
                await DisplayMessageAsync("BASE_TEXT_CONNECTION_ERROR");
            }
            finally
            {
                IsLoading = false;
            }
        }
    }
}
