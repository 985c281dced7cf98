/*
 * Runs one server for every test class in the app collection and gives the tests a user's hands.
 * It starts the app logged out with no area, logs in, picks an area, then finds, taps and waits
 * for elements. Settings and the host are static and shared, hence one collection and no parallel
 * runs. All UI access goes through Host.Run, and waits poll.
 */
using System;
using System.Linq;
using System.Threading;
using FormsHost;
using Microsoft.AspNetCore.Builder;
using MIDALIA.Api.Server;
using MIDALIA.Core.Classes;
using MIDALIA.Core.ViewModels;
using MIDALIA.Forms.Controls.Buttons;
using MIDALIA.Forms.PhoneViews.Login;
using Syncfusion.SfAutoComplete.XForms;
using Syncfusion.XForms.TextInputLayout;
using Xamarin.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MIDALIA.Tests
{
    /// <summary>
    /// Starts the server stand-in on a free loopback port and points the app's setting at it.
    /// </summary>
    public sealed class ServerFixture : IDisposable
    {
        /// <summary>
        /// Port 0 lets the system pick a free port; the address actually bound is read from Urls
        /// once the server has started.
        /// </summary>
        private readonly WebApplication server = ServerApp.Build(new[] { "--urls", "http://127.0.0.1:0" });

        public ServerFixture()
        {
            server.StartAsync().GetAwaiter().GetResult();
            Settings.ServerUrl = server.Urls.First() + "/";
        }

        public void Dispose() => server.StopAsync().GetAwaiter().GetResult();
    }

    [CollectionDefinition("app")]
    public class AppCollection : ICollectionFixture<ServerFixture> { }

    /// <summary>
    /// Drives the app as a user does, through the host stand-in.
    /// </summary>
    public static class AppDriver
    {
        public static MobileLoginPage Start(TargetIdiom idiom)
        {
            // Clears the token, the chosen area, the remembered usernames and the alerts left by
            // earlier tests, so each start ends on the login page.
            Settings.Token = null;
            Settings.WorkAreaId = 0;
            Settings.WorkAreaName = null;
            Settings.DownloadMedia = false;
            Settings.Usernames.Clear();
            Host.Alerts.Clear();
            Host.Run(Host.Start(idiom).SendStart);
            return Host.WaitFor<MobileLoginPage>();
        }

        public static void Login(MobileLoginPage page, string username, string password) => Host.Run(() =>
        {
            ((SfAutoComplete)page.FindByName<SfTextInputLayout>("xusername").InputView).Text = username;
            page.FindByName<Entry>("xpassword").Text = password;
            Find<SubmitButton>(page).SendClicked();
        });

        /// <summary>
        /// Starts the app, logs in as the operator and continues with the area.
        /// </summary>
        public static void EnterArea(TargetIdiom idiom, string area)
        {
            Login(Start(idiom), "operator", "operator1");
            // Waits for the work area list to load, then taps the area and continues. The last two
            // waits cover the saved area name and the page leaving the area list.
            Eventually(() => Host.CurrentPage.BindingContext is WorkAreaViewModel viewModel && viewModel.HasItems);
            var page = Host.CurrentPage;
            Tap(page, area);
            Host.Run(() => ((WorkAreaViewModel)page.BindingContext).ContinueButtonCommand.Execute(null));
            Eventually(() => Settings.WorkAreaName == area);
            Eventually(() => !(Host.CurrentPage.BindingContext is WorkAreaViewModel));
        }

        /// <summary>
        /// First throws InvalidOperationException when nothing matches, which fails the test at
        /// that point; a null filter takes the first T.
        /// </summary>
        public static T Find<T>(Element root, Func<T, bool> where = null) =>
            Host.Descendants(root).OfType<T>().First(where ?? (_ => true));

        /// <summary>
        /// Taps the visible element that shows the text, or the element that holds it.
        /// </summary>
        public static void Tap(Element root, string text) => Host.Run(() =>
        {
            // Walks up from the first label with the exact text to the nearest View that has any
            // gesture recognizer, then fires each tap recognizer it holds. If no ancestor has a
            // recognizer, the walk reaches null and throws NullReferenceException.
            Element element = Find<Label>(root, l => l.Text == text);
            while (!(element is View view && view.GestureRecognizers.Any()))
                element = element.Parent;
            foreach (var tap in ((View)element).GestureRecognizers.OfType<TapGestureRecognizer>())
                tap.SendTapped((View)element);
        });

        public static void Eventually(Func<bool> condition)
        {
            // Polls the condition on the UI thread every 20 ms for up to 10 seconds, then asserts
            // it once more, so a timeout fails on a false condition.
            var end = DateTime.Now.AddSeconds(10);
            while (!Host.Run(condition) && DateTime.Now < end)
                Thread.Sleep(20);
            Assert.True(Host.Run(condition));
        }
    }
}
