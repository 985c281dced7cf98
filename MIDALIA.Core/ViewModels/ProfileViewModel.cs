/*
 * Loads the signed-in user's profile into three validated fields and a picture, and saves edits
 * back to the server. Init fills FirstName, LastName, Email and ProfilePicture.
 * ChangePictureCommand only swaps in a local camera file; nothing is uploaded until UpdateCommand
 * runs. UpdateCommand uploads that file if there is one, sends the trimmed fields, rebuilds
 * Settings.FullName, broadcasts the change through MessagingCenter and pops the page. IsLoading
 * blocks a second save while one is running.
 */
using System;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows.Input;
using MIDALIA.Api.Models.Users;
using MIDALIA.Core.ApiHandlers;
using MIDALIA.Core.Classes;
using MIDALIA.Core.Interfaces;
using MIDALIA.Core.Models;
using MIDALIA.Core.ViewModels.Base;
using Xamarin.Forms;

namespace MIDALIA.Core.ViewModels
{
    /// <summary>
    /// The user's profile: name, email and photo, saved on the server; the way to change the password.
    /// </summary>
    public class ProfileViewModel : BaseViewModel
    {
        private static readonly Regex EmailPattern = new Regex(@"^[^@\s]+@[^@\s]+\.[^@\s]+$");
        private readonly ApiClient api;
        private MediaItem profilePicture;
        private bool isLoading;

        public ProfileViewModel(INavigationService navigationService, ApiClient api) : base(navigationService)
        {
            this.api = api;
            PasswordCommand = new Command(async () => await NavigationService.NavigateToAsync<ChangePassViewModel>());
            ChangePictureCommand = new Command(async () => await ChangePictureAsync());
            UpdateCommand = new Command(async () => await UpdateAsync());
        }

        public ValidatableObject<string> FirstName { get; } = new ValidatableObject<string>().Rule(v => !string.IsNullOrWhiteSpace(v), "VALIDATION_REQUIRED");

        public ValidatableObject<string> LastName { get; } = new ValidatableObject<string>().Rule(v => !string.IsNullOrWhiteSpace(v), "VALIDATION_REQUIRED");

        /// <summary>
        /// A null email fails, and the value is trimmed before matching, so surrounding spaces do
        /// not cause a failure.
        /// </summary>
        public ValidatableObject<string> Email { get; } = new ValidatableObject<string>().Rule(v => v != null && EmailPattern.IsMatch(v.Trim()), "VALIDATION_EMAIL");

        public MediaItem ProfilePicture { get => profilePicture; set => SetProperty(ref profilePicture, value); }

        public bool IsLoading { get => isLoading; set => SetProperty(ref isLoading, value); }

        public ICommand PasswordCommand { get; }

        public ICommand ChangePictureCommand { get; }

        public ICommand UpdateCommand { get; }

        public override async Task Init(object parameter = null)
        {
            Title = Settings.FullName;
            try
            {
                var profile = await api.GetProfileAsync();
                FirstName.Value = profile.FirstName;
                LastName.Value = profile.LastName;
                Email.Value = profile.Email;
                // Uri(Uri, string) resolves a relative picture path against Settings.ServerUrl,
                // while an absolute path replaces it entirely. A null picture gives a MediaItem
                // with a null URL.
                ProfilePicture = new MediaItem { PictureUrl = profile.Picture == null ? null : new Uri(new Uri(Settings.ServerUrl), profile.Picture).AbsoluteUri };
            }
            catch (HttpRequestException)
            {
                // After this message, Init still continues to base.Init with whatever fields were
                // already set.
                await DisplayMessageAsync("BASE_TEXT_CONNECTION_ERROR");
            }

            await base.Init(parameter);
        }

        private async Task ChangePictureAsync()
        {
            // A null result means no photo was taken, and the current picture stays.
            var file = await DependencyService.Get<IPhotoCamera>().TakePhotoAsync();
            if (file != null)
                ProfilePicture = new MediaItem { PictureUrl = file, IsLocalFile = true };
        }

        /// <summary>
        /// Saves the valid name and email, and the new photo, then goes back with the new name shown.
        /// </summary>
        private async Task UpdateAsync()
        {
            // The non-short-circuit & runs all three validations, so every invalid field shows its
            // message, not only the first one that fails.
            var valid = FirstName.Validate() & LastName.Validate() & Email.Validate();
            if (!valid || IsLoading)
                return;
            IsLoading = true;
            try
            {
                // Only a photo taken on the device is uploaded. A picture that came from the
                // server is not sent again.
                if (ProfilePicture?.IsLocalFile == true)
                    await api.UploadProfilePictureAsync(ProfilePicture.PictureUrl);
                await api.UpdateProfileAsync(new UserProfile { FirstName = FirstName.Value.Trim(), LastName = LastName.Value.Trim(), Email = Email.Value.Trim() });
                // FullName is rebuilt as "First Last" from the trimmed values, matching what was
                // sent to the server.
                Settings.FullName = $"{FirstName.Value.Trim()} {LastName.Value.Trim()}";
                // The message carries no payload; its name is "FullName", and receivers have to
                // read Settings themselves.
                MessagingCenter.Send<object>(this, nameof(Settings.FullName));
                await NavigationService.PopAsync();
            }
            catch (HttpRequestException)
            {
                await DisplayMessageAsync("BASE_TEXT_CONNECTION_ERROR");
            }
            finally
            {
                // Runs on every path out of the try, so a failed save still re-enables the save.
                IsLoading = false;
            }
        }
    }
}
