/*
 * UI tests for the profile and the password change on a phone. OpenProfile logs in and opens the
 * profile through the user popup, and OpenChangePassword goes on from there. Type and Error fill
 * and read ValidatableEntry fields by their titles. Each test drives the page's buttons and then
 * checks through its ApiClient what the server stored, or whether logins with the old and new
 * passwords succeed.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using FormsHost;
using MIDALIA.Core.ApiHandlers;
using MIDALIA.Core.Classes;
using MIDALIA.Core.ViewModels;
using MIDALIA.Forms.Controls.Buttons;
using MIDALIA.Forms.Controls.EntryFields;
using MIDALIA.Forms.PhoneViews.Areas;
using MIDALIA.Forms.Views;
using Syncfusion.XForms.Buttons;
using Syncfusion.XForms.TextInputLayout;
using Xamarin.Forms;
using Xunit;
using static MIDALIA.Tests.AppDriver;

namespace MIDALIA.Tests
{
    [Collection("app")]
    public class ProfileTests
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so each test gets its own client.
        /// </summary>
        private readonly ApiClient api = new ApiClient();

        /// <summary>
        /// Logs in and opens the profile from the user popup of the area page's app bar.
        /// </summary>
        private static ProfilePage OpenProfile(string username, string password)
        {
            Login(Start(TargetIdiom.Phone), username, password);
            var areas = Host.WaitFor<MobileWorkAreaPage>();
            Host.ActionSheetAnswers.Enqueue("Profile");
            // The user popup is opened by tapping the logged-in user's full name, and the queued
            // answer picks Profile in it.
            Tap(areas, Settings.FullName);
            var page = Host.WaitFor<ProfilePage>();
            // The page counts as ready only once its view model reports IsInitialized.
            Eventually(() => ((ProfileViewModel)page.BindingContext).IsInitialized);
            return page;
        }

        private static ChangePassPage OpenChangePassword(string username, string password)
        {
            // The profile page's navigation bar button opens the password change.
            Host.Run(Find<NavigationBarButton>(OpenProfile(username, password)).SendClicked);
            return Host.WaitFor<ChangePassPage>();
        }

        private static void Type(Page page, string title, string text) =>
            Host.Run(() => Find<ValidatableEntry>(page, e => e.Title == title).InputText = text);

        /// <summary>
        /// The error that the entry of that title shows.
        /// </summary>
        private static string Error(Page page, string title) => Host.Run(() =>
        {
            // Returns the error text of the SfTextInputLayout inside the entry, or null while it
            // shows no error.
            var layout = Find<SfTextInputLayout>(Find<ValidatableEntry>(page, e => e.Title == title));
            return layout.HasError ? layout.ErrorText : null;
        });

        [Fact]
        public async Task SavingTheProfileStoresNameAndPhotoAndTheAppBarShowsTheNewName()
        {
            var page = OpenProfile("editor", "editor1");
            Type(page, "First name", "Erin");
            // The camera stub returns this file as the photo taken.
            Camera.PhotoInView = Path.Combine(AppContext.BaseDirectory, "media", "packaging.png");
            // The picture button is the SfButton bound to the view model's ChangePictureCommand.
            Host.Run(Find<SfButton>(page, b => b.Command == ((ProfileViewModel)page.BindingContext).ChangePictureCommand).SendClicked);
            Host.Run(Find<SubmitButton>(page).SendClicked);

            var areas = Host.WaitFor<MobileWorkAreaPage>();
            Assert.Contains("Erin Editor", Host.Describe(areas));
            var profile = await api.GetProfileAsync();
            Assert.Equal("Erin", profile.FirstName);
            // The stored picture path is resolved against the server URL, and the downloaded bytes
            // must equal the file that the camera returned.
            Assert.Equal(File.ReadAllBytes(Camera.PhotoInView), await new System.Net.Http.HttpClient().GetByteArrayAsync(new Uri(new Uri(Settings.ServerUrl), profile.Picture)));
        }

        [Fact]
        public async Task AnInvalidEmailShowsItsErrorAndIsNotSavedAndCancelLeavesTheProfile()
        {
            var page = OpenProfile("editor", "editor1");
            var before = (await api.GetProfileAsync()).Email;

            Type(page, "Email", "editor.company.example");
            Host.Run(Find<SubmitButton>(page).SendClicked);

            // Validation stops the save before any request, so the page stays open and shows the
            // error.
            Assert.Equal("Enter a valid email address.", Error(page, "Email"));
            Assert.IsType<ProfilePage>(Host.CurrentPage);
            Host.Run(Find<CancelButton>(page).SendClicked);
            Host.WaitFor<MobileWorkAreaPage>();
            // Cancel must not store the invalid email.
            Assert.Equal(before, (await api.GetProfileAsync()).Email);
        }

        [Fact]
        public async Task ChangingThePasswordLetsTheUserLogInWithTheNewPasswordOnly()
        {
            // Uses its own user, because the other tests log in as editor with editor1 and a
            // changed password would break them.
            var page = OpenChangePassword("newcomer", "newcomer1");
            Type(page, "Current password", "newcomer1");
            Type(page, "New password", "fresh-start");
            Type(page, "Repeat new password", "fresh-start");
            Host.Run(Find<SubmitButton>(page).SendClicked);

            // After a successful change the app returns to the profile page.
            Host.WaitFor<ProfilePage>();
            // LoginAsync returns null for rejected credentials, so the old password must now fail.
            Assert.Null(await api.LoginAsync("newcomer", "newcomer1"));
            Assert.NotNull(await api.LoginAsync("newcomer", "fresh-start"));
        }

        [Fact]
        public async Task AWrongCurrentPasswordOrADifferentRepeatIsRefused()
        {
            var page = OpenChangePassword("editor", "editor1");
            Type(page, "Current password", "editor1");
            Type(page, "New password", "one-thing");
            Type(page, "Repeat new password", "another");
            Host.Run(Find<SubmitButton>(page).SendClicked);
            // A mismatched repeat is caught on the entry itself, with no request sent.
            Assert.Equal("The passwords differ.", Error(page, "Repeat new password"));

            Type(page, "Current password", "wrong");
            Type(page, "Repeat new password", "one-thing");
            // With the repeat matching, a wrong current password gets through to the server, which
            // refuses it with an alert.
            Host.Run(Find<SubmitButton>(page).SendClicked);

            Eventually(() => Host.Alerts.Contains("The current password is wrong."));
            Assert.IsType<ChangePassPage>(Host.CurrentPage);
            // The password must be unchanged after both refusals.
            Assert.NotNull(await api.LoginAsync("editor", "editor1"));
        }
    }
}
