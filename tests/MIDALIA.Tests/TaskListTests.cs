/*
 * Drives the task list screens of the running app and checks what the server stores afterwards.
 * OpenTabletList enters an area on the tablet, opens the task overview and then the list of one
 * period. It returns once the list's view model is initialized. Stored and StoredStatus read a
 * task back through the app's ApiClient, so a test can compare the screen with the server, and
 * Click presses a task's button by the task's name. The tests cover filtering, the detail page
 * with its video, instructions, steps, scores and properties, the status buttons, skipping, and
 * comments with tags and photos.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using MIDALIA.Api.Models.Tasks;
using Autofac;
using FormsHost;
using MediaManager;
using MIDALIA.Api.Models.Enumerations;
using MIDALIA.Core.ApiHandlers;
using MIDALIA.Core.Enumerations;
using MIDALIA.Core.ViewModels;
using MIDALIA.Forms.Controls;
using MIDALIA.Forms.Controls.Buttons;
using MIDALIA.Forms.PhoneViews.Tasks;
using MIDALIA.Forms.Views;
using MIDALIA.Forms.Views.Partial;
using MIDALIA.Forms.Views.Tasks;
using MIDALIA.Forms.Views.Tasks.Comments;
using MIDALIA.Core.ViewModels.Tasks;
using Syncfusion.XForms.Buttons;
using Xamarin.Forms;
using Xunit;
using static MIDALIA.Tests.AppDriver;

namespace MIDALIA.Tests
{
    [Collection("app")]
    public class TaskListTests
    {
        internal static TaskListPage OpenTabletList(string area, TaskPeriod period)
        {
            EnterArea(TargetIdiom.Tablet, area);
            Tap(Find<MenuNewControl>(Host.WaitFor<TaskReportPage>()), "Tasks");
            var overview = Host.WaitFor<MobileTasksOverviewPage>();
            // The overview's command takes the period, so the same helper opens either the shift
            // list or the overdue list.
            Host.Run(() => ((TaskViewModel)overview.BindingContext).NavigateToTaskBarCommand.Execute(period));
            var page = Host.WaitFor<TaskListPage>();
            // The helper returns only after the view model is initialized, so callers can read its
            // filter at once.
            Eventually(() => ((TaskListViewModel)page.BindingContext).IsInitialized);
            return page;
        }

        /// <summary>
        /// The API call runs on the thread pool and is waited for with Result. Single fails the
        /// test if the area has no task, or more than one, with that name.
        /// </summary>
        private static TaskItem Stored(int area, string task) =>
            Task.Run(() => MIDALIA.Core.App.Container.Resolve<ApiClient>().GetTasksAsync(area)).Result.Single(t => t.Name == task);

        private static TaskStatusEnum StoredStatus(int area, string task) => Stored(area, task).Status;

        /// <summary>
        /// Clicks a visible button of the given type whose bound task model has that name; hidden
        /// buttons of the same task are passed over.
        /// </summary>
        private static void Click<TButton>(Page page, string task) where TButton : SfButton =>
            Host.Run(() => Find<TButton>(page, b => b.IsVisible && (b.BindingContext as Core.Models.Tasks.BasicTaskModel)?.Name == task).SendClicked());

        [Fact]
        public void TheShiftsTasksAreFilteredByStatusSearchAndTemplateAndATapOpensTheDetail()
        {
            var page = OpenTabletList("Packaging", TaskPeriod.Shift);
            var viewModel = (TaskListViewModel)page.BindingContext;
            // Names of the tasks the filter currently lets through, in list order and joined by
            // commas.
            string Shown() => string.Join(",", viewModel.TaskFilter.FilteredList.Select(t => t.Name));
            Assert.Contains("Calibrate seal tester", Host.Describe(page));
            Assert.Equal("Check label printer,Calibrate seal tester,Restock boxes", Shown());
            // Counts per status in the order GetStatuses returns them: one, none, none, two.
            Assert.Equal(new[] { 1, 0, 0, 2 }, viewModel.TaskFilter.GetStatuses().Select(s => s.Count));

            // Filtering on NotOk leaves no task and shows the empty view. The same command a
            // second time lifts that filter, since the search below finds a task again.
            Host.Run(() => viewModel.FilterCommand.Execute(TaskStatusEnum.NotOk));
            Assert.True(Host.Run(() => Find<EmptyView>(page).IsVisible));
            Host.Run(() => viewModel.FilterCommand.Execute(TaskStatusEnum.NotOk));
            // The search text filters by name. Clearing it brings back all tasks before the
            // template dropdown narrows the list to Restock boxes.
            Host.Run(() => Find<ExtSearchBar>(page).Text = "label");
            Assert.Equal("Check label printer", Shown());
            Host.Run(() => Find<ExtSearchBar>(page).Text = "");
            Host.Run(() => viewModel.DropdownTapCommand.Execute(viewModel.TaskFilter.FilterCollection.Single(f => f.Name == "Restock boxes")));
            Assert.Equal("Restock boxes", Shown());

            // Tapping the switcher changes the layout: the expected layout follows IsListVisible,
            // and the choice is also saved in Settings.
            Host.Run(() => Find<LayoutSwitcher>(page).GestureRecognizers.OfType<TapGestureRecognizer>().Single().SendTapped(Find<LayoutSwitcher>(page)));
            Assert.Equal(viewModel.IsListVisible ? ListViewLayout.Linear : ListViewLayout.Grid, viewModel.ListViewLayout);
            Assert.Equal(viewModel.ListViewLayout, MIDALIA.Core.Classes.Settings.ListViewLayout);

            // Single holds because only Restock boxes is left after the filters above.
            Host.Run(() => viewModel.DetailCommand.Execute(viewModel.TaskFilter.FilteredList.Single()));
            var detail = Host.WaitFor<TaskInfoPage>();
            Assert.Contains("Bring a pallet of boxes to the line.", Host.Describe(detail));
            // The info page's detail button opens the items detail page, which shows the same
            // description.
            Host.Run(() => Find<Button>(detail, b => b.Command == ((TaskInfoViewModel)detail.BindingContext).DetailCommand).SendClicked());
            Assert.Contains("Bring a pallet of boxes to the line.", Host.Describe(Host.WaitFor<MIDALIA.Forms.Views.Shared.ItemsDetailPage>()));
        }

        [Fact]
        public void TheDetailShowsTheTaskOpensItsVideoInstructionsAndStepsAndStoresANewScore()
        {
            var list = (TaskListViewModel)OpenTabletList("Assembly line", TaskPeriod.Shift).BindingContext;
            // Opens the detail of the task with id 3 from the shift list.
            Host.Run(() => list.DetailCommand.Execute(list.TaskFilter.FilteredList.Single(t => t.Id == 3)));
            var page = Host.WaitFor<TaskInfoPage>();
            var viewModel = (TaskInfoViewModel)page.BindingContext;
            Assert.Contains("Look for cracks and loose bolts on the safety guard.", Host.Describe(page));
            Assert.Contains(viewModel.Task.DueDateString, Host.Describe(page));
            // Finds the image whose tap gesture is bound to the given command and sends the tap
            // straight to that gesture.
            void TapImage(System.Windows.Input.ICommand command) => Host.Run(() =>
            {
                var image = Find<Image>(page, i => i.GestureRecognizers.OfType<TapGestureRecognizer>().Any(g => g.Command == command));
                image.GestureRecognizers.OfType<TapGestureRecognizer>().Single().SendTapped(image);
            });

            Host.Run(() => Find<Button>(page, b => b.Command == viewModel.DetailCommand).SendClicked());
            var video = Host.WaitFor<VideoPlayerPage>();
            // Waits until the player is playing the task's own video URI; cancelling must then
            // leave the player stopped.
            Eventually(() => CrossMediaManager.Current.State == MediaPlayerState.Playing && CrossMediaManager.Current.Queue.Current.MediaUri == viewModel.Task.Video);
            Host.Run(() => ((VideoPlayerViewModel)video.BindingContext).CancelCommand.Execute(null));
            Host.WaitFor<TaskInfoPage>();
            Assert.Equal(MediaPlayerState.Stopped, CrossMediaManager.Current.State);
            TapImage(viewModel.WorkInstructionsCommand);
            Assert.Equal("Inspecting the safety guard", ((InstructionsItemsViewModel)Host.WaitFor<MIDALIA.Forms.Views.Instructions.InstructionsItemsPage>().BindingContext).SelectedInstruction.Name);
            // Pops back to the info page before the next image is tapped.
            Host.Run(() => { Host.CurrentPage.Navigation.PopAsync(); });
            Host.WaitFor<TaskInfoPage>();
            TapImage(viewModel.StepsCommand);
            var steps = Host.WaitFor<MIDALIA.Forms.Views.Step.StepsPage>();
            Eventually(() => Host.Describe(steps).Contains("Look at the guard from all sides."));
            Host.Run(() => { Host.CurrentPage.Navigation.PopAsync(); });

            // Reads task 3 back from the server on each call, so the waits below see the stored
            // score.
            TaskItem stored() => Task.Run(() => MIDALIA.Core.App.Container.Resolve<ApiClient>().GetTasksAsync(1)).Result.Single(t => t.Id == 3);
            // Sets the photo that Camera.PhotoInView hands out, or none, and queues the score as
            // the answer to the next action sheet. Both happen before the click that asks for
            // them.
            void PickScore(string score, string photo)
            {
                Camera.PhotoInView = photo;
                Host.ActionSheetAnswers.Enqueue(score);
                Host.Run(Find<ScoreButton>(Host.WaitFor<TaskInfoPage>()).SendClicked);
            }
            // A score of 4 without a photo stores no picture proof and turns the score button
            // green.
            PickScore("4", null);
            Eventually(() => stored().Score == 4);
            Assert.Null(stored().PictureProof);
            Assert.Equal(MIDALIA.Core.Helpers.ScoreColorCalculator.Green, Host.Run(() => Find<ScoreButton>(page).BackgroundColor));
            var photo = Path.Combine(AppContext.BaseDirectory, "media", "assembly.png");
            // A score of 2 with a photo stores a picture proof path. The bytes served at that path
            // match the file, and the page shows an image with the same path.
            PickScore("2", photo);
            Eventually(() => stored().Score == 2);
            var proof = stored().PictureProof;
            Assert.Equal(File.ReadAllBytes(photo), Task.Run(() => new System.Net.Http.HttpClient().GetByteArrayAsync(MIDALIA.Core.Classes.Settings.ServerUrl + proof)).Result);
            Eventually(() => Host.Descendants(page).OfType<Image>().Any(i => i.Source is FileImageSource source && source.File == proof));

            // Back on the list, the detail of task 1 shows that task's properties as tiles.
            Host.Run(() => { page.Navigation.PopAsync(); });
            Host.Run(() => list.DetailCommand.Execute(list.TaskFilter.FilteredList.Single(t => t.Id == 1)));
            var tiles = Find<MIDALIA.Forms.Controls.TaskProperties.TaskPropertyPopupListView>(Host.WaitFor<TaskInfoPage>());
            var properties = Task.Run(() => MIDALIA.Core.App.Container.Resolve<ApiClient>().GetTasksAsync(1)).Result.Single(t => t.Id == 1).Properties;
            // The tiles' labels hold the stored properties' titles and values, alternating, in
            // stored order.
            Assert.Equal(properties.SelectMany(p => new[] { p.Title, p.Value }), Host.Run(() => Host.Descendants(tiles).OfType<Label>().Select(l => l.Text).ToList()));
        }

        [Fact]
        public void StatusesAreStoredAndCountedAndAPictureProofIsKeptOrRemovedAsAsked()
        {
            var page = OpenTabletList("Warehouse", TaskPeriod.Shift);
            var viewModel = (TaskListViewModel)page.BindingContext;
            Host.Run(() => viewModel.ListViewLayout = ListViewLayout.Linear);

            // The OK count is taken from the filter's status totals and compared with its value
            // before the click, not with a fixed number.
            int OkCount() => viewModel.TaskFilter.GetStatuses().Single(s => s.Status == TaskStatusEnum.Ok).Count;
            var before = OkCount();
            // Thumb up stores OK on the server and raises the OK count by one.
            Click<ThumbUpButton>(page, "Count pallets");
            Eventually(() => StoredStatus(3, "Count pallets") == TaskStatusEnum.Ok);
            Eventually(() => OkCount() == before + 1);

            // Skip opens a popup, and submitting it stores Skipped.
            Click<SkipButton>(page, "Count pallets");
            Assert.True(viewModel.IsSkipTaskPopupOpen);
            Host.Run(() => viewModel.SubmitSkipTaskPopupCommand.Execute(null));
            Eventually(() => StoredStatus(3, "Count pallets") == TaskStatusEnum.Skipped);

            // Thumb down opens the change-status popup. Its remove command stores NotOk and leaves
            // the list item without a picture proof.
            Click<ThumbDownButton>(page, "Sweep aisle");
            Assert.True(viewModel.IsChangeStatusPopupOpen);
            Host.Run(() => viewModel.RemoveButtonChangeStatusPopupCommand.Execute(null));
            Eventually(() => StoredStatus(3, "Sweep aisle") == TaskStatusEnum.NotOk);
            Eventually(() => viewModel.TaskFilter.FilteredList.Single(t => t.Name == "Sweep aisle").PictureProof == null);
        }

        [Fact]
        public void SkipAllSkipsTheTasksToDoWithTheReason()
        {
            var page = OpenTabletList("Warehouse", TaskPeriod.OverDue);
            var viewModel = (TaskListViewModel)page.BindingContext;
            // The Warehouse overdue list has tasks to do, so skip all is offered.
            Assert.True(viewModel.IsSkipAllAvailable);

            // Opening the popup, setting the reason and submitting run in one call and in this
            // order; the stored SkipReason shows that the submit takes ReasonInput.
            Host.Run(() =>
            {
                viewModel.OpenSkipAllTasksPopupCommand.Execute(null);
                viewModel.ReasonInput = "Dock closed";
                viewModel.SubmitSkipAllTasksPopupCommand.Execute(null);
            });

            Eventually(() => StoredStatus(3, "Check dock doors") == TaskStatusEnum.Skipped);
            Assert.Equal("Dock closed", Stored(3, "Check dock doors").SkipReason);
            // Once the tasks are skipped, skip all is no longer offered.
            Eventually(() => !viewModel.IsSkipAllAvailable);
        }

        [Fact]
        public void ACommentWithATagAndAPhotoIsSavedAndShownOnTheTaskAndTheActionPopupOpensTheNewAction()
        {
            var list = OpenTabletList("Packaging", TaskPeriod.Shift);
            var viewModel = (TaskListViewModel)list.BindingContext;
            // The action button opens a popup that offers a new comment or a new action.
            Click<ActionButton>(list, "Check label printer");
            Assert.True(viewModel.IsActionPopupOpen);
            Host.Run(() => viewModel.NavigateToNewCommentCommand.Execute(null));
            var page = Host.WaitFor<TaskCommentEditPage>();
            var comment = (TaskCommentEditViewModel)page.BindingContext;
            // The tags load after the page opens; the check box below ticks one of them.
            Eventually(() => comment.AllTags != null);

            // The photo path is set before the media command runs, because that command takes its
            // picture from Camera.PhotoInView.
            Camera.PhotoInView = Path.Combine(AppContext.BaseDirectory, "media", "assembly.png");
            Host.Run(() =>
            {
                Find<Editor>(page).Text = "The label roll was empty.";
                Find<CheckBox>(page).IsChecked = true;
                comment.ChangeMediaItemCommand.Execute(comment.MediaElements[0]);
            });
            // The comment is submitted only after the media element holds the taken photo as a
            // local file.
            Eventually(() => comment.MediaElements[0].IsLocalFile);
            Host.Run(() => comment.SubmitCommand.Execute(null));

            Host.WaitFor<TaskListPage>();
            // The comment is read back from area 2's shift tasks, and its text, single tag and
            // author are checked.
            var stored = Task.Run(() => MIDALIA.Core.App.Container.Resolve<ApiClient>().GetTasksAsync(2, "shift")).Result.Single(t => t.Name == "Check label printer").Comment;
            Assert.Equal(("The label roll was empty.", "Safety", "Olga Operator"), (stored.CommentText, stored.Tags.Single().Name, stored.CreatedBy));
            // The attachment the server serves has the same bytes as the photo.
            Assert.Equal(File.ReadAllBytes(Camera.PhotoInView), Task.Run(() => new System.Net.Http.HttpClient().GetByteArrayAsync(MIDALIA.Core.Classes.Settings.ServerUrl + stored.Attachments.Single())).Result);
            Host.Run(() => viewModel.DetailCommand.Execute(viewModel.TaskFilter.FilteredList.Single(t => t.Name == "Check label printer")));
            var detail = Host.WaitFor<TaskInfoPage>();
            Assert.Contains("The label roll was empty.", Host.Describe(detail));
            // The detail page shows the comment text, and the tag as the single cell of its list.
            Assert.Equal("Safety", Host.Run(() => ((TextCell)Find<ListView>(detail).TemplatedItems.Single()).Text));

            Host.Run(() => { Host.CurrentPage.Navigation.PopAsync(); });
            // With the action popup opened again, the new-action command leads to the action page
            // with a new-action view model.
            Click<ActionButton>(list, "Check label printer");
            Host.Run(() => viewModel.NavigateToNewActionCommand.Execute(null));
            Assert.IsType<ActionNewViewModel>(Host.WaitFor<MIDALIA.Forms.Views.Actions.ActionNewPage>().BindingContext);
        }
    }
}
