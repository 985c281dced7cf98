/*
 * Drives the checklist screens through the hosted app, then reads each checklist back through the
 * API client to confirm that what was done on screen reached the server. The helpers build on one
 * another. OpenChecklist enters the Warehouse area, reaches the template list from the phone tab
 * or the tablet menu, and opens one incomplete checklist. SignPageOfDoneChecklist then answers
 * every item and presses Sign. Rows are found by the template model bound to their buttons. Every
 * UI access goes through Host.Run, and state that settles later is polled with Eventually or
 * awaited with Host.WaitFor.
 */
using System.Linq;
using System.Threading.Tasks;
using Autofac;
using FormsHost;
using MIDALIA.Api.Models.Checklists;
using MIDALIA.Api.Models.Enumerations;
using MIDALIA.Core.ApiHandlers;
using MIDALIA.Core.Models.Users;
using MIDALIA.Core.Models.Checklists;
using MIDALIA.Core.Models.Tasks;
using MIDALIA.Core.ViewModels;
using MIDALIA.Core.ViewModels.Checklists;
using MIDALIA.Core.ViewModels.Tasks;
using MIDALIA.Forms.Controls.ViewCells;
using MIDALIA.Forms.PhoneViews.Checklists;
using MIDALIA.Forms.PhoneViews.Menu;
using MIDALIA.Forms.Views.Checklists;
using Syncfusion.XForms.Buttons;
using MIDALIA.Forms.Controls.Buttons;
using MIDALIA.Forms.Controls.Lists;
using MIDALIA.Forms.PhoneViews.Areas;
using MIDALIA.Forms.Views;
using MIDALIA.Forms.Views.Partial;
using MIDALIA.Forms.Views.Tasks.Comments;
using SkiaSharp.Views.Forms;
using Syncfusion.SfPdfViewer.XForms;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xunit;
using static MIDALIA.Tests.AppDriver;

namespace MIDALIA.Tests
{
    /// <summary>
    /// The xUnit "app" collection keeps these tests from running in parallel with other classes in
    /// the same collection.
    /// </summary>
    [Collection("app")]
    public class ChecklistTests
    {
        /// <summary>
        /// Resolved from the app's own container on every access, so the tests query through the
        /// client the app itself uses rather than one they construct.
        /// </summary>
        private static ApiClient Api => MIDALIA.Core.App.Container.Resolve<ApiClient>();

        /// <summary>
        /// Logs in as the operator in the Warehouse area, where no other test works.
        /// </summary>
        private static void StartInWarehouse()
        {
            Login(Start(TargetIdiom.Phone), "operator", "operator1");
            var page = Host.WaitFor<MobileWorkAreaPage>();
            // The area list fills in after login, so the tap waits until the page's text
            // description includes the area name.
            Eventually(() => Host.Describe(page).Contains("Warehouse"));
            Tap(page, "Warehouse");
            // SendClicked is passed as a delegate so that Host.Run invokes it; tapping the area
            // only selects it, and this submit confirms the choice.
            Host.Run(Find<SubmitButton>(page).SendClicked);
            // The test treats the stored setting reaching 3 as proof that the submit took effect,
            // polling because the setting may change after the click returns.
            Eventually(() => MIDALIA.Core.Classes.Settings.WorkAreaId == 3);
        }

        /// <summary>
        /// A new checklist of the template with every item answered OK, on the sign page that its
        /// Sign opens.
        /// </summary>
        private static (Checklist, ChecklistSignPage) SignPageOfDoneChecklist(string template)
        {
            // Matching id -1 picks the tile that this helper uses for a new checklist rather than
            // a started one.
            var page = OpenChecklist(template, m => m.Id == -1);
            var viewModel = (TaskTemplatesViewModel)page.BindingContext;
            // Each item currently in the filtered list is answered OK, which is what lets the Sign
            // button report TasksDone.
            foreach (var item in viewModel.TaskFilter.FilteredList.ToList())
                ThumbUp(page, item.Name);
            var sign = Host.Run(() => Find<SignButtonTemplate>(page));
            // Sign is tapped only after TasksDone is true, because
            // SignStaysInactiveWhileItemsAreOpen shows that an earlier tap leaves the page
            // unchanged.
            Eventually(() => sign.TasksDone == true);
            Tap(sign, "Sign");
            // The tuple is evaluated left to right, so the selected checklist is read before
            // waiting for the sign page; callers use its id to fetch the signed result from the
            // API.
            return (viewModel.SelectedChecklist, Host.WaitFor<ChecklistSignPage>());
        }

        /// <summary>
        /// Writes the comment on the item from its action popup's "Add comment"; the items page
        /// shows again.
        /// </summary>
        internal static void Comment(Page page, string item, string text)
        {
            // The row's action button is matched through its bound template model, so the item
            // name selects the row independently of the layout.
            Host.Run(Find<ActionButton>(page, b => (b.BindingContext as BasicTaskTemplateModel)?.Name == item).SendClicked);
            // Add comment is looked up only after the action button has been clicked, so these two
            // clicks must stay in this order.
            Host.Run(Find<Button>(page, b => b.Text == "Add comment").SendClicked);
            var comment = Host.WaitFor<TaskCommentEditPage>();
            Host.Run(() =>
            {
                // The editor text is set before the view model's submit command runs, inside the
                // same Host.Run call, so the submit sees the new text.
                Find<Editor>(comment).Text = text;
                ((TaskCommentEditViewModel)comment.BindingContext).SubmitCommand.Execute(null);
            });
            // The helper returns only once the items page is current again, so callers can assert
            // on the stored comment straight away.
            Eventually(() => Host.CurrentPage == page);
        }

        /// <summary>
        /// Simulates one stroke on a signature pad by sending pan started, one move of 40 by 10,
        /// and completed, all with gesture id 1; the signing tests rely on one such stroke counting
        /// as a drawn signature.
        /// </summary>
        private static void Draw(SKCanvasView pad) => Host.Run(() =>
        {
            // Casting to IPanGestureController exposes the Send methods that Xamarin.Forms raises
            // for a real touch.
            IPanGestureController pan = (PanGestureRecognizer)pad.GestureRecognizers[0];
            pan.SendPanStarted(pad, 1);
            pan.SendPan(pad, 40, 10, 1);
            pan.SendPanCompleted(pad, 1);
        });

        /// <summary>
        /// From the phone menu's checklist tab or the tablet side menu's checklists, through the
        /// template's incomplete checklists, to the checklist page of a new or started checklist.
        /// </summary>
        private static ContentPage OpenChecklist(string template, System.Func<ChecklistModel, bool> tile, TargetIdiom idiom = TargetIdiom.Phone)
        {
            // Both idioms start by entering the Warehouse area and differ only in how they reach
            // the template list.
            MenuTests.EnterArea(idiom, "Warehouse");
            Page menu;
            if (idiom == TargetIdiom.Phone)
            {
                var tabs = Host.WaitFor<MobileMenuPage>();
                // On the phone the templates are on the menu's second tab, which is selected
                // directly instead of being tapped.
                Host.Run(() => tabs.CurrentPage = tabs.Children[1]);
                menu = tabs;
            }
            else
            {
                // On the tablet, the side menu's Checklists entry leads to a separate templates
                // page.
                Tap(Find<MenuNewControl>(Host.WaitFor<TaskReportPage>()), "Checklists");
                menu = Host.WaitFor<ChecklistTemplatesPage>();
            }
            Eventually(() => Host.Describe(menu).Contains(template));
            // The template button is matched by the template model in its CommandParameter, not by
            // its text.
            Host.Run(Find<SfButton>(menu, b => (b.CommandParameter as ChecklistTemplateModel)?.Name == template).SendClicked);
            var incomplete = Host.WaitFor<IncompleteChecklistsPage>();
            // The incomplete list fills in after the page appears, so this waits for a matching
            // tile before the same predicate is used to click it.
            Eventually(() => Host.Descendants(incomplete).OfType<SfButton>().Any(b => b.CommandParameter is ChecklistModel m && tile(m)));
            Host.Run(Find<SfButton>(incomplete, b => b.CommandParameter is ChecklistModel m && tile(m)).SendClicked);
            // The two idioms show different page types over the same view model, which is why the
            // caller receives a ContentPage.
            ContentPage page = idiom == TargetIdiom.Phone ? Host.WaitFor<MobileChecklistTaskTemplatesPage>() : Host.WaitFor<TaskTemplatesPage>();
            // Returning only after IsInitialized lets callers read the filtered list immediately.
            Eventually(() => ((TaskTemplatesViewModel)page.BindingContext).IsInitialized);
            return page;
        }

        /// <summary>
        /// Answers an item OK; the API checks in the tests confirm that the status is stored as
        /// TaskStatusEnum.Ok.
        /// </summary>
        private static void ThumbUp(Page page, string item) =>
            Host.Run(Find<ThumbUpButton>(page, b => (b.BindingContext as BasicTaskTemplateModel)?.Name == item).SendClicked);

        [Fact]
        public void DoingAChecklistStoresEachAnswerAndOpenFieldAndFiltersByStatusAndSearch()
        {
            var page = OpenChecklist("Forklift check", m => m.Id == -1);
            var viewModel = (TaskTemplatesViewModel)page.BindingContext;
            // The open field is shown on the page before any answer is given.
            Assert.Contains("Forklift number", Host.Describe(page));

            ThumbUp(page, "Horn works");
            // Tapping the open field raises a prompt, and this subscription answers it with FL-7;
            // it is removed once the value shows so that later prompts in the run are not
            // answered.
            MessagingCenter.Subscribe<Page, PromptArguments>(this, Page.PromptSignalName, (sender, prompt) => prompt.SetResult("FL-7"));
            Tap(page, "Forklift number");
            Eventually(() => Host.Describe(page).Contains("FL-7"));
            MessagingCenter.Unsubscribe<Page, PromptArguments>(this, Page.PromptSignalName);

            // Stored fetches the checklist from the server on a pool thread and blocks until it
            // arrives, so every call sees the current server state.
            Checklist Stored() => Task.Run(() => Api.GetChecklistAsync("checklists", viewModel.SelectedChecklist.Id)).Result;
            // The open field value is polled, since it may reach the server later than the page
            // shows it.
            Eventually(() => Stored().OpenFields.Single().Value == "FL-7");
            Assert.Equal(TaskStatusEnum.Ok, Stored().Items.Single(i => i.Name == "Horn works").Status);
            Host.Run(() => viewModel.FilterCommand.Execute(TaskStatusEnum.Todo));
            Assert.Equal(new[] { "Brakes work", "No leaks" }, viewModel.TaskFilter.FilteredList.Select(i => i.Name));
            Host.Run(() => viewModel.SearchTextChangedCommand.Execute("leak"));
            Assert.Equal("No leaks", Assert.Single(viewModel.TaskFilter.FilteredList).Name);

            // The comment is checked both on the server and on the filtered row, which at this
            // point still holds only No leaks.
            Comment(page, "No leaks", "A drop under the mast.");
            Assert.Equal("A drop under the mast.", Stored().Items.Single(i => i.Name == "No leaks").Comment.CommentText);
            Assert.Equal("A drop under the mast.", viewModel.TaskFilter.FilteredList.Single().CommentString);
            // The same action popup also offers Add action; reaching the new-action page is the
            // assertion.
            Host.Run(Find<ActionButton>(page, b => (b.BindingContext as BasicTaskTemplateModel)?.Name == "No leaks").SendClicked);
            Host.Run(Find<Button>(page, b => b.Text == "Add action").SendClicked);
            Host.WaitFor<MIDALIA.Forms.Views.Actions.ActionNewPage>();
        }

        [Fact]
        public void OnTheTabletAChecklistOpensInColumnsForItsWidthAndAnItemsOkIsStored()
        {
            // Assert.IsType confirms that the tablet idiom produced the tablet page type, not the
            // phone one.
            var page = Assert.IsType<TaskTemplatesPage>(OpenChecklist("Forklift check", m => m.Id == -1, TargetIdiom.Tablet));
            var viewModel = (TaskTemplatesViewModel)page.BindingContext;
            // The list's column count is polled because it is set once the page has a width.
            Eventually(() => Find<PullToRefreshList<BasicTaskTemplateModel>>(page).SpanCount == 4);

            ThumbUp(page, "Horn works");
            // The OK answer is polled from the API, as it may be stored after the click returns.
            Eventually(() => Task.Run(() => Api.GetChecklistAsync("checklists", viewModel.SelectedChecklist.Id)).Result
                .Items.Single(i => i.Name == "Horn works").Status == TaskStatusEnum.Ok);
            Comment(page, "Horn works", "Weak sound.");
            Assert.Equal("Weak sound.", viewModel.TaskFilter.FilteredList.Single(i => i.Name == "Horn works").CommentString);

            // A page built without any size must still get a non-negative item size from
            // InitializePageLayout, which covers the zero-width case.
            var unsized = Host.Run(() => new TaskTemplatesPage());
            Host.Run(unsized.InitializePageLayout);
            Assert.False(Host.Run(() => Find<PullToRefreshList<BasicTaskTemplateModel>>(unsized).ListItemSize < 0));
        }

        [Fact]
        public void AStartedChecklistIsListedAsIncompleteAndOpensWhereItWasLeft()
        {
            // The checklist is started and answered directly through the API after logging in, so
            // the UI only has to find it.
            StartInWarehouse();
            var started = Task.Run(async () =>
            {
                // The assertions below expect template 3 to be Forklift check and item 3 to be its
                // No leaks item.
                var checklist = await Api.StartChecklistAsync("checklists", 3);
                return await Api.SaveAnswerAsync("checklists", checklist.Id, new ChecklistAnswer { ItemId = 3, Status = TaskStatusEnum.NotOk });
            }).Result;

            // Matching the started checklist's id opens that checklist instead of a new one.
            var page = OpenChecklist("Forklift check", m => m.Id == started.Id);
            var viewModel = (TaskTemplatesViewModel)page.BindingContext;
            Assert.Equal(started.Id, viewModel.SelectedChecklist.Id);
            // The NotOk status saved through the API shows on the row, proving that the page loads
            // earlier answers.
            Assert.Equal(TaskStatusEnum.NotOk, viewModel.TaskFilter.FilteredList.Single(i => i.Name == "No leaks").FilterStatus);
        }

        [Fact]
        public void SignStaysInactiveWhileItemsAreOpenAndOpensTheSignPageOnceAllAreDone()
        {
            var page = OpenChecklist("Forklift check", m => m.Id == -1);
            var sign = Host.Run(() => Find<SignButtonTemplate>(page));
            ThumbUp(page, "Brakes work");
            ThumbUp(page, "Horn works");
            // With No leaks still open, tapping Sign must leave this page current; NotEqual(true)
            // accepts both false and null for TasksDone.
            Tap(sign, "Sign");
            Assert.Same(page, Host.Run(() => Host.CurrentPage));
            Assert.NotEqual(true, Host.Run(() => sign.TasksDone));

            ThumbUp(page, "No leaks");
            Eventually(() => sign.TasksDone == true);
            Tap(sign, "Sign");
            Host.WaitFor<ChecklistSignPage>();
        }

        [Fact]
        public void SigningStoresTheSignedChecklistAndShowsItsPdf()
        {
            var (checklist, page) = SignPageOfDoneChecklist("Forklift check");
            var submit = Host.Run(() => Find<SubmitButton>(page));
            // Submit stays disabled until something has been drawn on the pad.
            Assert.False(Host.Run(() => submit.IsEnabled));

            Draw(Host.Run(() => Find<SKCanvasView>(page)));
            Assert.True(Host.Run(() => submit.IsEnabled));
            Host.Run(submit.SendClicked);

            var pdfPage = Host.WaitFor<ChecklistPdfPage>();
            // The checklist is read once the PDF page has appeared, by which time the signature is
            // expected to be stored.
            var signed = Task.Run(() => Api.GetChecklistAsync("checklists", checklist.Id)).Result;
            // The single signature carries the logged-in user's full name.
            Assert.Equal("Olga Operator", Assert.Single(signed.Signatures).SignedBy);
            // The page count is polled because the PDF loads into the viewer after the page shows.
            Eventually(() => Find<SfPdfViewer>(pdfPage).PageCount == 1);
            // Popping the PDF page returns to the incomplete list, which must no longer contain
            // the signed checklist.
            Host.Run(() => { pdfPage.Navigation.PopAsync(); });
            var incomplete = Host.WaitFor<IncompleteChecklistsPage>();
            Eventually(() => ((IncompleteChecklistsViewModel)incomplete.BindingContext).Checklists.All(c => c.Id != checklist.Id));
        }

        [Fact]
        public void DoubleSignatureWaitsForTheSecondPadAndStoresTheCoSignersKept()
        {
            // This template needs a second signature, so its sign page has two pads and a
            // co-signer picker.
            var (checklist, page) = SignPageOfDoneChecklist("Fire safety round");
            var viewModel = (ChecklistSignViewModel)page.BindingContext;
            // The user list loads after the page appears, so picking waits until it has entries.
            Eventually(() => viewModel.Users?.Count > 0);
            // Types into the autocomplete and selects the one user that its filter leaves; Single
            // throws if the text matches no user or several.
            void Pick(string text) => Host.Run(() =>
            {
                var autoComplete = Find<Syncfusion.SfAutoComplete.XForms.SfAutoComplete>(page);
                autoComplete.Text = text;
                autoComplete.SelectItem(autoComplete.FilteredItems.Cast<UserProfileModel>().Single());
            });
            Host.Run(Find<Button>(page, b => b.Text == "\uE7FE").SendClicked);
            Pick("Max");
            // A user picked and then removed with this glyph button leaves PopupUsers empty, so
            // the next pick starts from none.
            Tap(page, "\uE872");
            Assert.Empty(viewModel.PopupUsers);
            Pick("Man");
            // Picking with "Man" and then Add makes the chosen user the co-signer.
            Host.Run(Find<Button>(page, b => b.Text == "Add").SendClicked);
            Assert.Equal("Max Manager", viewModel.CoSignerName);

            var pads = Host.Run(() => Host.Descendants(page).OfType<SKCanvasView>().ToList());
            Draw(pads[0]);
            // After only the first pad is drawn, the submit stays disabled; both pads need a
            // stroke.
            Assert.False(viewModel.ButtonEnabled);
            Draw(pads[1]);
            Host.Run(Find<SubmitButton>(page).SendClicked);

            Host.WaitFor<ChecklistPdfPage>();
            var signed = Task.Run(() => Api.GetChecklistAsync("checklists", checklist.Id)).Result;
            // Signatures are stored in signing order: the logged-in user first, then the
            // co-signer.
            Assert.Equal(new[] { "Olga Operator", "Max Manager" }, signed.Signatures.Select(s => s.SignedBy));
        }
    }
}
