/*
 * Drives the sign-in screen. SubmitCommand checks that both fields are filled, asks the ApiClient
 * to log in, and on success writes the returned token, user id, full name and role into the shared
 * Settings and UserSettings before replacing the navigation root with work-area selection.
 * Usernames that have signed in before come from Settings.Usernames, and a new one is appended
 * after its first successful login. IsBusy keeps two submissions from running at once, and an
 * HttpRequestException is shown as a message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Windows.Input;
using MIDALIA.Core.ApiHandlers;
using MIDALIA.Core.Classes;
using MIDALIA.Core.Interfaces;
using MIDALIA.Core.Models.Users;
using MIDALIA.Core.ViewModels.Base;
using Xamarin.Forms;

namespace MIDALIA.Core.ViewModels
{
    /// <summary>
    /// The login page: checks the username and password with the server, then opens area selection.
    /// </summary>
    public class LoginViewModel : BaseViewModel
    {
        private readonly ApiClient api;
        private string username;
        private string password;

        public LoginViewModel(INavigationService navigationService, ApiClient api) : base(navigationService)
        {
            this.api = api;
            SubmitCommand = new Command(async () => await SubmitAsync());
            // The parameter must be an absolute URI string, because new Uri(string) throws
            // UriFormatException for anything else.
            OpenLinkCommand = new Command<string>(url => Device.OpenUri(new Uri(url)));
        }

        public IEnumerable<UserProfileModel> Usernames => Settings.Usernames;

        public string Username { get => username; set => SetProperty(ref username, value); }

        public string Password { get => password; set => SetProperty(ref password, value); }

        /// <summary>
        /// Keeps the informational version up to the first '+', so "1.4.2+abc" gives "1.4.2"; when
        /// the attribute is absent the null-conditional makes the whole expression null.
        /// </summary>
        public string Version => typeof(LoginViewModel).Assembly.GetCustomAttribute<AssemblyInformationalVersionAttribute>()?.InformationalVersion.Split('+')[0];

        public ICommand SubmitCommand { get; }

        public ICommand OpenLinkCommand { get; }

        private async System.Threading.Tasks.Task SubmitAsync()
        {
            // A second tap while a login is running returns here and does nothing.
            if (IsBusy)
                return;
            // The username needs a non-space character, but the password only needs to be
            // non-empty, so a password of spaces is sent as typed.
            if (string.IsNullOrWhiteSpace(Username) || string.IsNullOrEmpty(Password))
            {
                await DisplayMessageAsync("LOGIN_SCREEN_EMPTY_CREDENTIALS");
                return;
            }

            IsBusy = true;
            try
            {
                // Only the username is trimmed. A null result means the server rejected the
                // credentials; it is not treated as an error.
                var result = await api.LoginAsync(Username.Trim(), Password);
                if (result == null)
                {
                    await DisplayMessageAsync("LOGIN_SCREEN_WRONG_CREDENTIALS");
                    return;
                }

                // These values are stored before navigating, so the next page can already read
                // them.
                Settings.Token = result.Token;
                Settings.UserId = result.UserId;
                Settings.FullName = result.FullName;
                UserSettings.RoleType = result.Role;
                // The check compares usernames exactly and is case-sensitive, so "Ann" and "ann"
                // become two entries.
                if (!Settings.Usernames.Any(u => u.Username == result.Username))
                    Settings.Usernames.Add(new UserProfileModel { Username = result.Username, FullName = result.FullName });
                // The password is cleared so it does not stay in the bound field after a
                // successful login.
                Password = null;
                await NavigationService.SetRootAsync<WorkAreaViewModel>();
            }
            catch (HttpRequestException)
            {
                await DisplayMessageAsync("BASE_TEXT_CONNECTION_ERROR");
            }
            finally
            {
                // Runs on every exit from the try, including the early return for a null result,
                // so IsBusy never stays true.
                IsBusy = false;
            }
        }
    }
}
