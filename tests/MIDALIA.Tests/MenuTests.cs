/*
 * UI tests for the menus that follow the area page on phone and tablet. EnterArea logs in and
 * continues into an area with the device type's own area page and button. On a phone the tabbed
 * MobileMenuPage opens on the tab kept in Settings.TabIndex. On a tablet the home page's side menu
 * opens the checklists, and its Tasks, Audits and Reports entries open the phone pages without the
 * menu. Pull simulates pull-to-refresh with a pan gesture. The search tests type into a page's
 * search entry and wait for the list to narrow or to show the EmptyView.
 */
using System.Linq;
using FormsHost;
using MIDALIA.Core.Classes;
using MIDALIA.Core.ViewModels;
using MIDALIA.Forms.Controls;
using MIDALIA.Forms.Controls.Buttons;
using MIDALIA.Forms.PhoneViews.Areas;
using MIDALIA.Forms.PhoneViews.Audits;
using MIDALIA.Forms.PhoneViews.Checklists;
using MIDALIA.Forms.PhoneViews.Menu;
using MIDALIA.Forms.PhoneViews.Reports;
using MIDALIA.Forms.PhoneViews.Tasks;
using MIDALIA.Forms.Views;
using MIDALIA.Forms.Views.Partial;
using Syncfusion.SfPullToRefresh.XForms;
using Syncfusion.XForms.Buttons;
using Xamarin.Forms;
using Xunit;
using static MIDALIA.Tests.AppDriver;

namespace MIDALIA.Tests
{
    [Collection("app")]
    public class MenuTests
    {
        /// <summary>
        /// Logs in, picks the area and continues into the menu.
        /// </summary>
        internal static void EnterArea(TargetIdiom idiom, string area)
        {
            Login(Start(idiom), "operator", "operator1");
            // Phone and tablet use different area pages, and each has its own continue button.
            Page page = idiom == TargetIdiom.Phone ? Host.WaitFor<MobileWorkAreaPage>() : Host.WaitFor<WorkAreaPage>();
            Eventually(() => Host.Describe(page).Contains(area));
            Tap(page, area);
            // The phone page continues with its SubmitButton, while the tablet page uses the
            // SfButton that has a Command.
            if (idiom == TargetIdiom.Phone)
                Host.Run(Find<SubmitButton>(page).SendClicked);
            else
                Host.Run(Find<SfButton>(page, b => b.Command != null).SendClicked);
        }

        [Fact]
        public void ContinueOpensThePhoneMenuOnTheKeptTabAndHomeOpensTheHomePage()
        {
            // Presetting the kept tab makes the menu open on Audits.
            Settings.TabIndex = (int)Tab.AUDITS;
            EnterArea(TargetIdiom.Phone, "Warehouse");
            var menu = Host.WaitFor<MobileMenuPage>();
            Assert.IsType<MobileAuditsPage>(Host.Run(() => ((NavigationPage)menu.CurrentPage).CurrentPage));
            Eventually(() => Host.Describe(menu).Contains("Racking inspection"));

            Host.Run(() => menu.CurrentPage = menu.Children[(int)Tab.CHECKLISTS]);
            // Switching tabs stores the new tab's index.
            Assert.Equal((int)Tab.CHECKLISTS, Settings.TabIndex);

            Host.Run(() => menu.CurrentPage = menu.Children[(int)Tab.HOME]);
            Host.WaitFor<TaskReportPage>();
            // Opening Home does not overwrite the kept tab index.
            Assert.Equal((int)Tab.CHECKLISTS, Settings.TabIndex);

            // Back from home shows the kept tab, and Home opens the home page again.
            Host.Run(() => Application.Current.MainPage.SendBackButtonPressed());
            // Back must return to the same menu instance, not a new one.
            Assert.Same(menu, Host.WaitFor<MobileMenuPage>());
            Assert.Equal((int)Tab.CHECKLISTS, Host.Run(() => menu.CurrentPage.TabIndex));
            Host.Run(() => menu.CurrentPage = menu.Children[(int)Tab.HOME]);
            Host.WaitFor<TaskReportPage>();
        }

        [Fact]
        public void ContinueOpensTheTabletHomePageWhoseSideMenuOpensEachArea()
        {
            EnterArea(TargetIdiom.Tablet, "Warehouse");
            var home = Host.WaitFor<TaskReportPage>();

            Tap(Find<MenuNewControl>(home), "Checklists");
            var checklists = Host.WaitFor<ChecklistTemplatesPage>();
            Eventually(() => Host.Describe(checklists).Contains("Forklift check"));

            // Tasks, Audits and Reports show the phone's pages, without the side menu: back returns to it.
            foreach (var (area, page) in new[] { ("Tasks", typeof(MobileTasksOverviewPage)), ("Audits", typeof(MobileAuditsPage)), ("Reports", typeof(MobileReportsPage)) })
            {
                Tap(Find<MenuNewControl>(checklists), area);
                Eventually(() => page.IsInstanceOfType(Host.CurrentPage));
                Host.Run(() => Application.Current.MainPage.SendBackButtonPressed());
                Assert.Same(checklists, Host.WaitFor<ChecklistTemplatesPage>());
            }
        }
    
        /// <summary>
        /// Simulates pull-to-refresh through the first pan recognizer of the SfPullToRefresh: a pan
        /// of 500 down with gesture id 1, then its completion.
        /// </summary>
        internal static void Pull(Element root) => Host.Run(() =>
        {
            var refresh = Find<SfPullToRefresh>(root);
            var pan = (IPanGestureController)refresh.GestureRecognizers.OfType<PanGestureRecognizer>().First();
            pan.SendPan(refresh, 0, 500, 1);
            pan.SendPanCompleted(refresh, 1);
        });

        [Fact]
        public void ChecklistTemplatesAreSearchedByNameAndASearchThatMatchesNothingShowsTheEmptyView()
        {
            EnterArea(TargetIdiom.Tablet, "Warehouse");
            Tap(Find<MenuNewControl>(Host.WaitFor<TaskReportPage>()), "Checklists");
            var page = Host.WaitFor<ChecklistTemplatesPage>();
            Eventually(() => Host.Describe(page).Contains("Fire safety round"));
            // The search bar is made visible first, so that its Entry can be found and typed into.
            Host.Run(() => Find<ExtSearchBar>(page).IsSearchBarVisible = true);
            var search = Host.Run(() => Find<Entry>(Find<ExtSearchBar>(page)));

            // "FORK" in capitals still matches the forklift checklist, so the search ignores case.
            Host.Run(() => search.Text = "FORK");
            Eventually(() => !Host.Describe(page).Contains("Fire safety round"));
            Assert.Contains("Forklift check", Host.Describe(page));

            Host.Run(() => search.Text = "nothing like it");
            // A search that matches nothing shows an EmptyView in place of the list.
            Eventually(() => Host.Run(() => Host.Descendants(page).OfType<EmptyView>().Any()));

            Pull(page);
            Eventually(() => !((ChecklistTemplatesViewModel)page.BindingContext).IsRefreshing);
            // Refreshing keeps the search text, so the empty view stays after reloading.
            Assert.True(Host.Run(() => Host.Descendants(page).OfType<EmptyView>().Any()));
        }

        [Fact]
        public void AuditTemplatesAreListedAndSearchedOnThePhone()
        {
            Settings.TabIndex = (int)Tab.AUDITS;
            EnterArea(TargetIdiom.Phone, "Warehouse");
            // The audits page sits inside a NavigationPage within the menu's current tab.
            var page = (MobileAuditsPage)Host.Run(() => ((NavigationPage)Host.WaitFor<MobileMenuPage>().CurrentPage).CurrentPage);
            Eventually(() => Host.Describe(page).Contains("Safety walk"));

            Host.Run(() => Find<CustomSearchBar>(page).Text = "rack");

            Eventually(() => !Host.Describe(page).Contains("Safety walk"));
            Assert.Contains("Racking inspection", Host.Describe(page));
        }
    }
}
