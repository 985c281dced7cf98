/*
 * Drives the app's action screens end to end against the test server. Each test enters a work area
 * in the phone or tablet layout and works the lists, filters, forms and conversation pages on the
 * host's UI thread. It then reads the same actions back through ApiClient to check what the server
 * stored. Some actions are added straight through the API to set up state, which lets the tests
 * show that a pull refreshes the list and that task counts follow a resolution. UI reads and
 * writes go through Host.Run, and waits use Eventually because loading and navigation finish
 * asynchronously.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Autofac;
using FormsHost;
using MIDALIA.Core.ApiHandlers;
using MIDALIA.Core.Classes;
using MIDALIA.Core.Enumerations;
using MIDALIA.Core.Interfaces;
using MIDALIA.Core.Models.Actions;
using MIDALIA.Core.ViewModels;
using MIDALIA.Forms.Controls;
using MIDALIA.Forms.Controls.Buttons;
using MIDALIA.Forms.Controls.FullyCustom.Buttons;
using MIDALIA.Forms.Controls.Lists;
using Syncfusion.SfAutoComplete.XForms;
using MIDALIA.Forms.PhoneViews.Actions;
using MIDALIA.Forms.PhoneViews.Menu;
using MIDALIA.Forms.Views;
using MIDALIA.Forms.Views.Actions;
using MIDALIA.Forms.Views.Partial;
using Xamarin.Forms;
using Xunit;
using static MIDALIA.Tests.AppDriver;

namespace MIDALIA.Tests
{
    [Collection("app")]
    public class ActionTests
    {
        /// <summary>
        /// Opens the phone menu's actions page for the area. The tab index is stored before
        /// EnterArea so it is already in place when the menu appears. The casts assume the menu's
        /// current child is a NavigationPage showing that page, and throw InvalidCastException
        /// otherwise.
        /// </summary>
        private static MoblieActionsPage OpenPhoneActions(string area)
        {
            Settings.TabIndex = (int)Tab.ACTIONS;
            MenuTests.EnterArea(TargetIdiom.Phone, area);
            return (MoblieActionsPage)Host.Run(() => ((NavigationPage)Host.WaitFor<MobileMenuPage>().CurrentPage).CurrentPage);
        }

        /// <summary>
        /// Reads the status bar's button captions in child order and joins them with commas, so one
        /// listed action per status reads "1,1,1"; it runs on the UI thread through Host.Run.
        /// </summary>
        private static string Counts(Page page) =>
            Host.Run(() => string.Join(",", Find<FilterBarControl<ActionStatusEnum>>(page).Children.Cast<Button>().Select(b => b.Text)));

        [Fact]
        public void TheStatusBarCountsTheListedActionsPerStatusAndATapShowsOneStatus()
        {
            // Waiting for a seeded title makes sure the list has loaded before the counts are
            // read.
            var page = OpenPhoneActions("Warehouse");
            Eventually(() => Host.Describe(page).Contains("Repair the dock door seal"));
            // Past due, unresolved, resolved: the seeded area has one of each.
            Assert.Equal("1,1,1", Counts(page));

            Host.Run(() => Find<FilterBarControl<ActionStatusEnum>>(page).Children.Cast<Button>().First().SendClicked());

            Assert.Contains("Repair the dock door seal", Host.Describe(page));
            Assert.DoesNotContain("Mark the walkways again", Host.Describe(page));
            // The counts are unchanged after picking a status: they follow the listed actions, not
            // the chosen status button.
            Assert.Equal("1,1,1", Counts(page));
        }

        [Fact]
        public void TheFilterTabsAndTheSearchNarrowTheListAndASearchThatMatchesNothingShowsTheEmptyView()
        {
            var page = OpenPhoneActions("Warehouse");
            Eventually(() => Host.Describe(page).Contains("Mark the walkways again"));

            // The My actions tab keeps the walkway action and drops the dock door one, so only the
            // unresolved count is left, "0,1,0".
            Tap(page, "My actions");

            Assert.Contains("Mark the walkways again", Host.Describe(page));
            Assert.DoesNotContain("Repair the dock door seal", Host.Describe(page));
            Assert.Equal("0,1,0", Counts(page));

            // Setting the search text is enough to filter, with no submit; with no match the
            // counts fall to "0,0,0" along with the list.
            Host.Run(() => Find<CustomSearchBar>(page).Text = "no such action");

            Assert.True(Host.Run(() => Host.Descendants(page).OfType<EmptyView>().Any()));
            Assert.Equal("0,0,0", Counts(page));
        }

        [Fact]
        public void MarkingAnActionSolvedOnTheTabletStoresItAndMovesItToResolved()
        {
            // In the tablet layout the area opens on the task report page, whose menu control
            // holds the Actions entry.
            MenuTests.EnterArea(TargetIdiom.Tablet, "Assembly line");
            Tap(Find<MenuNewControl>(Host.WaitFor<TaskReportPage>()), "Actions");
            var page = Host.WaitFor<ActionPage>();
            Eventually(() => Host.Describe(page).Contains("Replace the worn conveyor belt"));

            Host.Run(() =>
            {
                // The mark is the label with this glyph text bound to the action with Id 1; every
                // tap recognizer on it is fired, as a user's tap would.
                var mark = Find<Label>(page, l => l.Text == "\uE5CA" && l.BindingContext is BasicActionsModel { Id: 1 });
                foreach (var tap in mark.GestureRecognizers.OfType<TapGestureRecognizer>())
                    tap.SendTapped(mark);
            });

            // The view model's status changes first; the server is then asked for the actions of
            // area 1, the Assembly line id that actions are added under later in this file.
            Eventually(() => ((ActionViewModel)page.BindingContext).Actions.Single(a => a.Id == 1).FilterStatus == ActionStatusEnum.Resolved);
            var api = MIDALIA.Core.App.Container.Resolve<ApiClient>();
            // Task.Run starts the async call off the test thread before Result blocks on it.
            Assert.True(Task.Run(() => api.GetActionsAsync(1)).Result.Single(a => a.Id == 1).IsResolved);
        }
    
        [Fact]
        public void ANewActionWithAnAssignedUserAndAPhotoIsStoredAndListed()
        {
            var list = OpenPhoneActions("Packaging");
            // The add button is tapped through its first gesture recognizer, cast to a
            // TapGestureRecognizer; that cast throws if the first recognizer is of another kind.
            Host.Run(() =>
            {
                var add = Find<AddButton>(list);
                ((TapGestureRecognizer)add.GestureRecognizers[0]).SendTapped(add);
            });
            var page = Host.WaitFor<ActionNewPage>();
            // The form is filled only after the view model reports it is initialized.
            Eventually(() => ((ActionNewViewModel)page.BindingContext).IsInitialized);

            Host.Run(() =>
            {
                // Find takes the first Entry and the first Editor on the page; the checks at the
                // end show they hold the description and the comment.
                Find<Entry>(page).Text = "Fix the label printer";
                Find<Editor>(page).Text = "It jams twice a shift";
            });
            // Adding a resource takes four steps: open the picker, type into its autocomplete to
            // list matching users, tap the match, then confirm with Add.
            Tap(page, "Add resources");
            Host.Run(() => Find<SfAutoComplete>(page).Text = "Max");
            Tap(page, "Max Manager");
            Host.Run(() => Find<SubmitButton>(page, b => b.ButtonText == "Add").SendClicked());
            // The picture file is set before the Media1 slot is tapped, and the test then waits
            // until MediaItem1 holds the photo.
            Camera.PhotoInView = Path.Combine(AppContext.BaseDirectory, "media", "packaging.png");
            Host.Run(() => ((TapGestureRecognizer)page.FindByName<View>("Media1").GestureRecognizers[0]).SendTapped(page.FindByName<View>("Media1")));
            Eventually(() => ((ActionNewViewModel)page.BindingContext).MediaItem1 != null);
            // Saving returns to the phone menu, whose actions list is the page opened at the
            // start.
            Host.Run(() => Find<SubmitButton>(page, b => b.ButtonText == "Save").SendClicked());

            Host.WaitFor<MobileMenuPage>();
            Eventually(() => Host.Describe(list).Contains("Fix the label printer"));
            // Actions are read back with argument 2, the Packaging area. The assigned id 2 is that
            // of the user picked in the resource step.
            var stored = Task.Run(() => MIDALIA.Core.App.Container.Resolve<ApiClient>().GetActionsAsync(2)).Result.Single(a => a.Description == "Fix the label printer");
            Assert.Equal("It jams twice a shift", stored.Comment);
            Assert.Equal(new[] { 2 }, stored.AssignedUserIds);
            Assert.Single(stored.Images);
        }
    
        [Fact]
        public void ANewActionMadeFromATaskIsLinkedToTheTask()
        {
            MenuTests.EnterArea(TargetIdiom.Tablet, "Packaging");
            Host.WaitFor<TaskReportPage>();
            // This goes straight to a new action for task 17 instead of tapping through a task.
            // The braces make the lambda an Action, so the navigation task is started on the UI
            // thread and not awaited.
            Host.Run(() => { MIDALIA.Core.App.Container.Resolve<INavigationService>().NavigateToAsync<ActionNewViewModel>(17); });
            var page = Host.WaitFor<ActionNewPage>();

            Host.Run(() => Find<Entry>(page).Text = "Replace the printer head");
            Host.Run(() => Find<SubmitButton>(page, b => b.ButtonText == "Save").SendClicked());

            // Saving returns to the task report page rather than the menu, and the stored action
            // carries the task id passed in.
            Host.WaitFor<TaskReportPage>();
            var stored = Task.Run(() => MIDALIA.Core.App.Container.Resolve<ApiClient>().GetActionsAsync(2)).Result.Single(a => a.Description == "Replace the printer head");
            Assert.Equal(17, stored.TaskId);
        }
    
        [Fact]
        public void PullingToRefreshListsTheActionsTheServerGotMeanwhile()
        {
            var page = OpenPhoneActions("Assembly line");
            Eventually(() => Host.Describe(page).Contains("Replace the worn conveyor belt"));
            var api = MIDALIA.Core.App.Container.Resolve<ApiClient>();
            // The action is added on the server only; the open list doesn't show it until it is
            // pulled, as the next assertion checks.
            Task.Run(() => api.AddActionAsync(new MIDALIA.Api.Models.Actions.ActionItem { AreaId = 1, Description = "Oil the press hinges", DueDate = DateTime.Today })).Wait();
            Assert.DoesNotContain("Oil the press hinges", Host.Describe(page));

            // MenuTests.Pull triggers the refresh, after which the list reloads from the server.
            MenuTests.Pull(page);

            Eventually(() => Host.Describe(page).Contains("Oil the press hinges"));
        }

        [Fact]
        public void TappingAnActionOpensItsConversationAndItsPhotosOptionShowsTheActionsPhotos()
        {
            MenuTests.EnterArea(TargetIdiom.Tablet, "Assembly line");
            var api = MIDALIA.Core.App.Container.Resolve<ApiClient>();
            // The API sets up an action with no task and one photo before the list is opened, so
            // the list's first load already includes them.
            var action = Task.Run(() => api.AddActionAsync(new MIDALIA.Api.Models.Actions.ActionItem { AreaId = 1, Description = "Tighten the guard rail", DueDate = DateTime.Today })).Result;
            Task.Run(() => api.AddActionImageAsync(action.Id, Path.Combine(AppContext.BaseDirectory, "media", "packaging.png"))).Wait();
            Tap(Find<MenuNewControl>(Host.WaitFor<TaskReportPage>()), "Actions");
            var list = Host.WaitFor<ActionPage>();
            Eventually(() => Host.Describe(list).Contains("Tighten the guard rail"));

            // The list's item command opens the action as a tapped row would, given the view
            // model's own model for the new action.
            Host.Run(() => Find<PullToRefreshList<BasicActionsModel>>(list).ListItemCommand.Execute(((ActionViewModel)list.BindingContext).Actions.Single(a => a.Id == action.Id)));
            var conversation = Host.WaitFor<MobileActionConversationPage>();
            Assert.Contains("Tighten the guard rail", Host.Describe(conversation));
            // Made from no task, the action has no Task option.
            Assert.Equal(2, ((ActionConversationViewModel)conversation.BindingContext).FilterOptions.Count);
            Tap(conversation, "Photos");

            var detail = Host.WaitFor<ActionDetailPage>();
            Assert.Single(((ActionDetailViewModel)detail.BindingContext).MediaItems);
            // The photo's address is relative, under api/actions/images/.
            Assert.StartsWith("api/actions/images/", ((ActionDetailViewModel)detail.BindingContext).SelectedMediaItem.PictureUrl);

            // Back in the conversation, the photos can be opened again.
            Host.Run(() => { detail.Navigation.PopAsync(); });
            Tap(Host.WaitFor<MobileActionConversationPage>(), "Photos");
            // A second tap pushes a fresh detail page rather than showing the popped one again.
            Assert.NotSame(detail, Host.WaitFor<ActionDetailPage>());
        }

        [Fact]
        public void TheTaskOptionOfAnActionMadeFromATaskShowsTheTasksTemplateAndItsPictureOpensTheFullDetail()
        {
            MenuTests.EnterArea(TargetIdiom.Tablet, "Assembly line");
            var api = MIDALIA.Core.App.Container.Resolve<ApiClient>();
            // TaskId 1 links the action to a task, so its conversation offers the Task option
            // tapped below.
            var action = Task.Run(() => api.AddActionAsync(new MIDALIA.Api.Models.Actions.ActionItem { AreaId = 1, TaskId = 1, Description = "Calibrate the wrench", DueDate = DateTime.Today })).Result;
            Tap(Find<MenuNewControl>(Host.WaitFor<TaskReportPage>()), "Actions");
            var list = Host.WaitFor<ActionPage>();
            Eventually(() => Host.Describe(list).Contains("Calibrate the wrench"));
            Host.Run(() => Find<PullToRefreshList<BasicActionsModel>>(list).ListItemCommand.Execute(((ActionViewModel)list.BindingContext).Actions.Single(a => a.Id == action.Id)));

            Tap(Host.WaitFor<MobileActionConversationPage>(), "Task");

            var page = Host.WaitFor<ActionTaskTemplateDetailPage>();
            // The template's instruction text appears only after the page loads it, hence the
            // wait.
            Eventually(() => Host.Describe(page).Contains("Check that the torque wrench clicks at 25 Nm."));
            Host.Run(() =>
            {
                // The picture is tapped through its first gesture recognizer, and the full detail
                // page it opens must show the template's text.
                var picture = Find<CustomImage>(page);
                ((TapGestureRecognizer)picture.GestureRecognizers[0]).SendTapped(picture);
            });
            Assert.Contains("Check torque wrench", Host.Describe(Host.WaitFor<ActionTaskTemplateFullDetailPage>()));
        }

        [Fact]
        public void TheOpenActionsOfATasksTemplateListItsActionsAndCommentsAndAddActionOpensTheNewAction()
        {
            // Opens the tablet task list for the shift period. Task 3 is read from the filtered
            // list, so it must be part of that shift's list.
            var listPage = TaskListTests.OpenTabletList("Assembly line", TaskPeriod.Shift);
            var list = (TaskListViewModel)listPage.BindingContext;
            var api = MIDALIA.Core.App.Container.Resolve<ApiClient>();
            // Bubble reads task 3's action count from the view model; it is called only inside
            // Host.Run or Eventually, both on the UI thread.
            int Bubble() => list.TaskFilter.FilteredList.Single(t => t.Id == 3).ActionBubbleCount;
            var before = Host.Run(Bubble);
            Task.Run(() => api.AddActionAsync(new MIDALIA.Api.Models.Actions.ActionItem { AreaId = 1, TaskId = 10, Description = "Bleed the hydraulic line", DueDate = DateTime.Today })).Wait();
            // The comment on task 7 is looked for later, under the comments segment of task 3's
            // open actions.
            Task.Run(() => api.SaveTaskCommentAsync(7, new MIDALIA.Api.Models.Tasks.TaskComment { CommentText = "The gauge reads low" })).Wait();
            // The new action of the template's task 10 counts on task 3's bubble and detail.
            MenuTests.Pull(listPage);
            Eventually(() => Bubble() == before + 1);
            // The ActionButton bound to task 3 must show the same raised count as the view model.
            Assert.Equal(before + 1, Host.Run(() => Find<ActionButton>(listPage, b => (b.BindingContext as Core.Models.Tasks.BasicTaskModel)?.Id == 3).ActionBubbleCount));
            Host.Run(() => list.DetailCommand.Execute(list.TaskFilter.FilteredList.Single(t => t.Id == 3)));
            var detail = Host.WaitFor<TaskInfoPage>();
            Host.Run(() =>
            {
                // The open actions count is the label whose tap runs OpenActionsCommand. Its text
                // is the same before + 1, and tapping it opens the open actions page.
                var count = Find<Label>(detail, l => l.GestureRecognizers.OfType<TapGestureRecognizer>().Any(g => g.Command == ((TaskInfoViewModel)detail.BindingContext).OpenActionsCommand));
                Assert.Equal($"{before + 1}", count.Text);
                ((TapGestureRecognizer)count.GestureRecognizers[0]).SendTapped(count);
            });
            var page = Host.WaitFor<ActionOpenActionsPage>();

            Eventually(() => Host.Describe(page).Contains("Bleed the hydraulic line"));
            // Segment 1 switches from actions to comments: the comment shows and the action is
            // hidden.
            Host.Run(() => Find<Syncfusion.XForms.Buttons.SfSegmentedControl>(page).SelectedIndex = 1);
            Assert.Contains("The gauge reads low", Host.Describe(page));
            Assert.DoesNotContain("Bleed the hydraulic line", Host.Describe(page));

            // Add action on this page leads to a new action page.
            Host.Run(() => Find<Button>(page, b => b.Text == "Add action").SendClicked());
            Host.WaitFor<ActionNewPage>();
        }

        [Fact]
        public void MarkingAnOpenActionSolvedStoresItAndTakesItOffTheOpenActions()
        {
            MenuTests.EnterArea(TargetIdiom.Tablet, "Assembly line");
            Host.WaitFor<TaskReportPage>();
            var api = MIDALIA.Core.App.Container.Resolve<ApiClient>();
            (int, int) Counts() => Task.Run(() => api.GetTasksAsync(1)).Result.Where(t => t.Id == 4).Select(t => (t.ActionsCount, t.ActionsDoneCount)).Single();
            // Counts here is the local function, which hides the static Counts(Page). It reads
            // task 4's action count and done count from the server's tasks for area 1.
            var before = Counts();
            var action = Task.Run(() => api.AddActionAsync(new MIDALIA.Api.Models.Actions.ActionItem { AreaId = 1, TaskId = 4, Description = "Refill the glue gun", DueDate = DateTime.Today })).Result;
            // A new open action raises the first count and leaves the done count, e.g. (2, 1)
            // becomes (3, 1).
            Assert.Equal((before.Item1 + 1, before.Item2), Counts());
            // The open actions page is reached with a task model that carries both the task id and
            // its template id.
            Host.Run(() => { MIDALIA.Core.App.Container.Resolve<INavigationService>().NavigateToAsync<ActionOpenActionsViewModel>(new MIDALIA.Core.Models.Tasks.BasicTaskModel { Id = 4, TemplateId = 4 }); });
            var page = Host.WaitFor<ActionOpenActionsPage>();
            Eventually(() => Host.Describe(page).Contains("Refill the glue gun"));

            Host.Run(() =>
            {
                var mark = Find<Label>(page, l => l.Text == "\uE5CA" && l.BindingContext is BasicActionsModel { Description: "Refill the glue gun" });
                foreach (var tap in mark.GestureRecognizers.OfType<TapGestureRecognizer>())
                    tap.SendTapped(mark);
            });

            // Waiting for the title to leave the open list covers the asynchronous save before the
            // server is asked.
            Eventually(() => !Host.Describe(page).Contains("Refill the glue gun"));
            Assert.True(Task.Run(() => api.GetActionsAsync(1)).Result.Single(a => a.Id == action.Id).IsResolved);
            // The task counts it done, no longer open.
            Assert.Equal((before.Item1, before.Item2 + 1), Counts());
        }
    }
}
