/*
 * UI tests for login and logout. They start the app as a tablet or a phone and log in through
 * AppDriver's Login. The tests check that the area page lists the seeded areas, that a wrong
 * password or an empty username raises an alert, keeps the login page and stores no token, and
 * that logging out from the user popup leaves the username among the suggestions of the login
 * page's autocomplete. The last test taps the privacy link and finds its address among
 * PlatformServices' opened URIs.
 */
using System.Linq;
using FormsHost;
using MIDALIA.Core.Classes;
using MIDALIA.Forms.PhoneViews.Areas;
using MIDALIA.Forms.PhoneViews.Login;
using MIDALIA.Forms.Views;
using Syncfusion.SfAutoComplete.XForms;
using Xamarin.Forms;
using Xunit;
using static MIDALIA.Tests.AppDriver;

namespace MIDALIA.Tests
{
    [Collection("app")]
    public class LoginTests
    {
        [Fact]
        public void RightLoginShowsTheWorkAreaPageListingTheSeededAreas()
        {
            Login(Start(TargetIdiom.Tablet), "operator", "operator1");

            var page = Host.WaitFor<WorkAreaPage>();
            // Waits until all three areas and the operator's full name appear, since the list
            // loads after the page shows.
            Eventually(() => new[] { "Assembly line", "Packaging", "Warehouse", "Olga Operator" }.All(Host.Describe(page).Contains));
        }

        [Fact]
        public void WrongPasswordStaysOnTheLoginPageWithTheMessage()
        {
            Login(Start(TargetIdiom.Phone), "operator", "wrong");

            Eventually(() => Host.Alerts.Contains("The username or password is wrong."));
            Assert.IsType<MobileLoginPage>(Host.CurrentPage);
            // A failed login must leave no token stored in Settings.
            Assert.Null(Settings.Token);
        }

        [Fact]
        public void EmptyUsernameStaysOnTheLoginPageWithTheMessage()
        {
            Login(Start(TargetIdiom.Phone), "", "operator1");

            Eventually(() => Host.Alerts.Contains("Enter your username and password."));
            Assert.IsType<MobileLoginPage>(Host.CurrentPage);
        }

        [Fact]
        public void LoggingOutFromTheUserPopupOffersTheUsernameAtTheNextLogin()
        {
            Login(Start(TargetIdiom.Phone), "manager", "manager1");
            var areas = Host.WaitFor<MobileWorkAreaPage>();
            // The action sheet answer is queued before the tap that opens the user popup, so the
            // popup is answered with "Log out".
            Host.ActionSheetAnswers.Enqueue("Log out");
            Tap(areas, "Max Manager");

            var login = Host.WaitFor<MobileLoginPage>();
            var suggested = Host.Run(() =>
            {
                var username = Find<SfAutoComplete>(login);
                // Typing into the autocomplete filters the stored user profiles. Exactly one
                // suggestion, the manager's, must remain.
                username.Text = "MA";
                return username.FilteredItems.Cast<MIDALIA.Core.Models.Users.UserProfileModel>().ToList();
            });
            Assert.Equal("manager", Assert.Single(suggested).Username);
            Assert.Null(Settings.Token);
        }

        [Fact]
        public void PrivacyLinkOpensThePrivacyStatement()
        {
            // Start returns the login page, where the privacy link is tapped by its text.
            Tap(Start(TargetIdiom.Phone), "Privacy");

            Assert.Contains(PlatformServices.OpenedUris, u => u.AbsoluteUri == "https://company.example/en/privacy-statement/");
        }
    }
}
