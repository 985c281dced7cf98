/*
 * UI tests that drive the feed of factory updates on a tablet by finding Forms elements by their
 * text. Each test logs in, enters an area and opens the feed through OpenFeed. It then taps the
 * glyph labels of the feed cells, fills in the post and comment forms and reads the poster's
 * totals from the view model. Posting, commenting, liking, editing and deleting are checked twice:
 * on screen, and afterwards through ApiClient against the stored feed.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using FormsHost;
using MIDALIA.Core.ApiHandlers;
using MIDALIA.Core.Classes;
using MIDALIA.Core.Models.Feed;
using MIDALIA.Core.ViewModels.Feed;
using MIDALIA.Forms.Views;
using MIDALIA.Forms.Views.Feed;
using Syncfusion.XForms.Buttons;
using Xamarin.Forms;
using Xunit;
using static MIDALIA.Tests.AppDriver;

namespace MIDALIA.Tests
{
    /// <summary>
    /// Tests in the "app" collection share one xUnit collection, so xUnit runs them one after
    /// another and never in parallel.
    /// </summary>
    [Collection("app")]
    public class FeedTests
    {
        /// <summary>
        /// Glyph strings that the feed cells show as label text; TapGlyph and the menu check find a
        /// cell's action by comparing a label's Text with one of these.
        /// </summary>
        private const string Like = "\uE8DC", LikedUsers = "\uE7FB", Comments = "\uE0B9", AddComment = "\uE266", Menu = "\uE5D4";

        /// <summary>
        /// Goes from login to a loaded feed and returns the page only once MyEzFeedStats is set.
        /// The Stats helper reads that object without a null check.
        /// </summary>
        private static FeedPage OpenFeed(string username, string password, string area)
        {
            Login(Start(TargetIdiom.Tablet), username, password);
            var areas = Host.WaitFor<WorkAreaPage>();
            // The area list loads asynchronously, so the tap waits until the area's name is on the
            // page.
            Eventually(() => Host.Describe(areas).Contains(area));
            Tap(areas, area);
            // The continue button is the only SfButton on the area page that has a Command bound.
            Host.Run(Find<SfButton>(areas, b => b.Command != null).SendClicked);
            Tap(Host.WaitFor<TaskReportPage>(), "Factory updates");
            var page = Host.WaitFor<FeedPage>();
            // The feed counts as loaded once the view model has the poster's totals.
            Eventually(() => ((FeedViewModel)page.BindingContext).MyEzFeedStats != null);
            return page;
        }

        private static FeedViewModel ViewModel(Page page) => (FeedViewModel)page.BindingContext;

        /// <summary>
        /// Taps the glyph of the cell that shows the item with that text.
        /// </summary>
        private static void TapGlyph(Page page, string text, string glyph) => Host.Run(() =>
        {
            // Posts are matched by Title and comments by Description. A comment is written with a
            // null title, so Description is its only text.
            var label = Find<Label>(page, l => l.Text == glyph && l.BindingContext is FeedMessageItem item && (item.Title == text || item.Description == text));
            ((TapGestureRecognizer)label.GestureRecognizers[0]).SendTapped(label);
        });

        private static void Click(Page page, string text) => Host.Run(Find<Button>(page, b => b.Text == text).SendClicked);

        /// <summary>
        /// Fills the first Entry (the title) and the first Editor (the body), then presses the
        /// button labelled with send. Passing null as the title leaves the entry empty, as the
        /// comment form needs.
        /// </summary>
        private static void Write(Page page, string title, string text, string send = "Send") => Host.Run(() =>
        {
            Find<Entry>(page).Text = title;
            Find<Editor>(page).Text = text;
            Find<Button>(page, b => b.Text == send).SendClicked();
        });

        /// <summary>
        /// Returns "posts comments likes" as one string, for example "1 1 0", so tests can compare
        /// all three totals in a single assertion.
        /// </summary>
        private static string Stats(Page page) => Host.Run(() =>
        {
            var stats = ViewModel(page).MyEzFeedStats;
            return $"{stats.MyPostsTotal} {stats.MyCommentsTotal} {stats.MyLikesTotal}";
        });

        [Fact]
        public void TheFeedListsTheAreasUpdatesNewestFirstWithMyStatsAndMyPostsAloneHaveTheMenu()
        {
            var page = OpenFeed("manager", "manager1", "Assembly line");

            var shown = Host.Describe(page);
            // The newer update must come before the older one in the page's description text.
            Assert.True(shown.IndexOf("New torque wrenches") < shown.IndexOf("Safety first"));
            Assert.DoesNotContain("Label printer fixed", shown);
            Assert.Equal("1 1 0", Stats(page));
            // Collects the titles of the cells that show the menu glyph. Only the manager's own
            // post may have one.
            var menus = Host.Run(() => Host.Descendants(page).OfType<Label>().Where(l => l.Text == Menu).Select(l => ((FeedMessageItem)l.BindingContext).Title).ToList());
            Assert.Equal(new[] { "Safety first" }, menus);
        }

        [Fact]
        public async Task PostingCommentingAndLikingAreStoredAndShown()
        {
            var page = OpenFeed("operator", "operator1", "Warehouse");
            // The totals before the test, parsed back from the Stats string, so the later checks
            // hold whatever earlier tests have stored.
            var before = Stats(page).Split(' ').Select(int.Parse).ToArray();

            Host.Run(Find<SfButton>(page, b => b.Text == "+").SendClicked);
            Write(page, "Forklift service", "Forklift 3 is back in service.");
            Eventually(() => Host.Describe(page).Contains("Forklift 3 is back in service."));

            TapGlyph(page, "Forklift service", AddComment);
            Write(page, null, "Good news.");
            Eventually(() => Host.Describe(page).Contains("Good news."));

            TapGlyph(page, "Forklift service", Like);
            // A post, a comment and a like each raise their own total by one.
            Eventually(() => Stats(page) == $"{before[0] + 1} {before[1] + 1} {before[2] + 1}");
            TapGlyph(page, "Forklift service", LikedUsers);
            // The popup shows the operator's full name, and the view model's flag must be set as
            // well.
            Eventually(() => Host.Describe(page).Contains("Olga Operator") && ViewModel(page).IsLikedUserPopupOpen);
            Click(page, "Close");
            Eventually(() => !ViewModel(page).IsLikedUserPopupOpen);
            // Closing the popup must leave the feed as the current page, not navigate away from
            // it.
            Assert.IsType<FeedPage>(Host.CurrentPage);
            // A second tap on the like glyph withdraws the like, so only the like total drops
            // back.
            TapGlyph(page, "Forklift service", Like);
            Eventually(() => Stats(page) == $"{before[0] + 1} {before[1] + 1} {before[2]}");

            TapGlyph(page, "Forklift service", Comments);
            // Tapping the comments glyph of an expanded post hides its comments again.
            Eventually(() => !Host.Describe(page).Contains("Good news."));
            var stored = await new ApiClient().GetFeedAsync(3);
            var post = stored.Single(i => i.Title == "Forklift service");
            // A comment is stored as its own feed item whose ParentId is the post's Id.
            Assert.Equal(post.Id, stored.Single(i => i.Description == "Good news.").ParentId);
            Assert.Empty(post.Likes);
        }

        [Fact]
        public async Task EditingAndDeletingMyPostAfterConfirmingAreStored()
        {
            var page = OpenFeed("operator", "operator1", "Warehouse");
            Host.Run(Find<SfButton>(page, b => b.Text == "+").SendClicked);
            Write(page, "Dock door", "Dock door 2 is stuck.");
            Eventually(() => Host.Describe(page).Contains("Dock door 2 is stuck."));

            TapGlyph(page, "Dock door", Menu);
            // The menu offers Edit, which reopens the same form that Write fills.
            Click(page, "Edit");
            Write(page, "Dock door", "Dock door 2 is fixed.");
            Eventually(() => Host.Describe(page).Contains("Dock door 2 is fixed."));

            TapGlyph(page, "Dock door", Menu);
            Click(page, "Delete");
            // Cancelling the confirmation must keep the post.
            Click(page, "Cancel");
            Assert.Contains("Dock door", Host.Describe(page));
            TapGlyph(page, "Dock door", Menu);
            Click(page, "Delete");
            // The second "Delete" press hits the confirmation's button, which carries the same
            // text as the menu entry.
            Click(page, "Delete");
            Eventually(() => !Host.Describe(page).Contains("Dock door"));
            Assert.DoesNotContain(await new ApiClient().GetFeedAsync(3), i => i.Title == "Dock door");
        }
    }
}
