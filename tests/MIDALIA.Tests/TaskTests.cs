/*
 * Drives the phone task overview, the tablet home page and the phone slide view, and checks their
 * figures and the stored statuses. OpenOverview enters an area on the phone, switches the menu to
 * the tasks tab and waits until the shift report items are loaded. Bar then reads one period bar's
 * four counts. The tests follow a bar into its list and on into the slide, where they use the
 * status buttons, the action popup, the properties and the stopwatch. They compare what the app
 * shows with what the ApiClient reads back from the server.
 */
using System.Linq;
using FormsHost;
using MIDALIA.Core.Enumerations;
using MIDALIA.Core.ViewModels;
using MIDALIA.Forms.Controls;
using MIDALIA.Forms.Controls.AppBars;
using MIDALIA.Forms.Controls.Buttons;
using MIDALIA.Forms.Controls.FullyCustom.Filters;
using MIDALIA.Forms.PhoneViews.Menu;
using MIDALIA.Forms.PhoneViews.Tasks;
using MIDALIA.Core.ViewModels.Tasks;
using MIDALIA.Forms.Views;
using MIDALIA.Forms.Views.Partial;
using MIDALIA.Forms.Views.Tasks;
using Autofac;
using Syncfusion.SfNumericTextBox.XForms;
using Syncfusion.XForms.Border;
using Xamarin.Forms;
using Xunit;
using static MIDALIA.Tests.AppDriver;

namespace MIDALIA.Tests
{
    [Collection("app")]
    public class TaskTests
    {
        private static MobileTasksOverviewPage OpenOverview(string area)
        {
            EnterArea(TargetIdiom.Phone, area);
            var menu = Host.WaitFor<MobileMenuPage>();
            Host.Run(() => menu.CurrentPage = menu.Children[(int)Tab.TASKS]);
            // The tasks tab holds a NavigationPage, and the overview is its current page.
            var page = Host.Run(() => (MobileTasksOverviewPage)((NavigationPage)menu.CurrentPage).CurrentPage);
            // The shift items are awaited so that the bars have data when Bar reads them.
            Eventually(() => ((TaskViewModel)page.BindingContext).ReportItemsShift != null);
            return page;
        }

        private static int[] Bar(Page page, string text) => Host.Run(() =>
        {
            var bar = Find<TaskMobileBar>(page, b => b.Text == text);
            // Counts in a fixed order: OK, NotOk, Skipped, to do.
            return new[] { bar.OkReport, bar.NotOkReport, bar.SkippedReport, bar.TodoReport }.Select(r => r.NrOfItems).ToArray();
        });

        [Fact]
        public void HomeShowsTheAreasTaskFigures()
        {
            EnterArea(TargetIdiom.Tablet, "Assembly line");
            var page = Host.WaitFor<TaskReportPage>();
            Eventually(() => Host.Describe(page).Contains("Inspect safety guard"));
            var home = (HomeViewModel)page.BindingContext;
            // Home's key figures for the area form a single series of four counts.
            Assert.Equal(new[] { 4, 4, 1, 5 }, home.Top5PI.Single().Select(c => c.NrOfItems));
            // Each deviation is given as its name, shown amount and percentage.
            Assert.Equal(new[] { "Inspect safety guard:3:100", "Check emergency stop:1:50" }, home.Top5Deviations.Select(d => $"{d.Name}:{d.DisplayAmount}:{d.CalculatedPercentage}"));

            // The follow-up figures count the actions made for the area's tasks: a new one, then it solved.
            (int, int) FollowUp()
            {
                // Opens Home from the menu and waits for a new TaskReportPage, so the figures come
                // from a newly loaded view model rather than the one shown before.
                var shown = Host.CurrentPage;
                Tap(Find<MenuNewControl>(shown), "Home");
                Eventually(() => Host.CurrentPage is TaskReportPage && Host.CurrentPage != shown);
                var figures = Host.Run(() => ((HomeViewModel)Host.CurrentPage.BindingContext).DoWeFollow.Single());
                return (figures.ActionCount, figures.ActionDoneCount);
            }
            // The first figures serve as a baseline, so the checks hold whatever actions the area
            // already has.
            var before = (home.DoWeFollow.Single().ActionCount, home.DoWeFollow.Single().ActionDoneCount);
            var api = MIDALIA.Core.App.Container.Resolve<MIDALIA.Core.ApiHandlers.ApiClient>();
            // A new action for task 13 in area 1, due today, raises the action count by one and
            // leaves the done count unchanged.
            var action = System.Threading.Tasks.Task.Run(() => api.AddActionAsync(new MIDALIA.Api.Models.Actions.ActionItem { AreaId = 1, TaskId = 13, Description = "Test the stop's relay", DueDate = System.DateTime.Today })).Result;
            Assert.Equal((before.ActionCount + 1, before.ActionDoneCount), FollowUp());
            // Resolving that action raises the done count by one as well.
            System.Threading.Tasks.Task.Run(() => api.ResolveActionAsync(action.Id)).Wait();
            Assert.Equal((before.ActionCount + 1, before.ActionDoneCount + 1), FollowUp());
        }

        [Fact]
        public void EachBarCountsItsPeriodsTasksByStatusAndATapOpensThePeriodsList()
        {
            var page = OpenOverview("Assembly line");
            var viewModel = (TaskViewModel)page.BindingContext;
            // The shift bar has 1 OK, 1 NotOk, 1 Skipped and 2 to do: 5 tasks in all, which the
            // list opened below must hold.
            Assert.Equal(new[] { 1, 1, 1, 2 }, Bar(page, "Shift"));
            Assert.Equal(new[] { 2, 1, 0, 1 }, viewModel.ReportItemsPreviousShift.Select(r => r.NrOfItems));

            Host.Run(() =>
            {
                // The bar's tap is handled by the SfBorder inside it that has a gesture
                // recognizer, so the tap is sent to that recognizer.
                var border = Find<SfBorder>(Find<TaskMobileBar>(page, b => b.Text == "Shift"), b => b.GestureRecognizers.Any());
                ((TapGestureRecognizer)border.GestureRecognizers[0]).SendTapped(border);
            });

            var list = Host.WaitFor<MobileTaskListPage>();
            // ItemsCount 5 matches the sum of the shift bar's counts.
            Eventually(() => ((TaskListViewModel)list.BindingContext).TaskFilter.ItemsCount == 5);
            Assert.Equal("Shift", ((TaskListViewModel)list.BindingContext).Title);
        }

        [Fact]
        public void AStatusSetInThePhoneListIsStoredAndTheBarShowsIt()
        {
            var page = OpenOverview("Warehouse");
            // The counts before the change serve as a baseline, so the check is relative to them.
            var before = Bar(page, "Shift");
            Host.Run(() => ((TaskViewModel)page.BindingContext).NavigateToTaskBarCommand.Execute(TaskPeriod.Shift));
            var list = Host.WaitFor<MobileTaskListPage>();
            var viewModel = (TaskListViewModel)list.BindingContext;
            Eventually(() => viewModel.IsInitialized);
            Host.Run(() => Find<ThumbUpButton>(list, b => (b.BindingContext as Core.Models.Tasks.BasicTaskModel)?.Name == "Refuel forklift").SendClicked());
            Eventually(() => viewModel.TaskFilter.FilteredList.Single(t => t.Name == "Refuel forklift").FilterStatus == Api.Models.Enumerations.TaskStatusEnum.Ok);
            // After popping back to the overview, the shift bar's OK count is one higher.
            Host.Run(() => { list.Navigation.PopAsync(); });

            Eventually(() => Bar(page, "Shift")[0] == before[0] + 1);
        }

        [Fact]
        public void TheSlideSwipesThroughTheListsTasksWithItsStepsStatusButtonsAndDetail()
        {
            var overview = OpenOverview("Assembly line");
            Host.Run(() => ((TaskViewModel)overview.BindingContext).NavigateToTaskBarCommand.Execute(TaskPeriod.Shift));
            var listPage = Host.WaitFor<MobileTaskListPage>();
            var list = (TaskListViewModel)listPage.BindingContext;
            Eventually(() => list.IsInitialized);
            Host.Run(() => list.DetailCommand.Execute(list.TaskFilter.FilteredList.First()));
            var page = Host.WaitFor<MobileTaskSlidePage>();
            var slide = (TaskSlideViewModel)page.BindingContext;
            Eventually(() => Host.Describe(page).Contains("Set the scale to 25 Nm."));
            // The slide opens at the first of the list's five tasks.
            Assert.Equal("1 / 5", slide.Pager);
            var bar = Host.Run(() => Find<CustomFilterAppBar<Api.Models.Enumerations.TaskStatusEnum>>(page));
            var buttons = Host.Run(() => Find<FilterCircleButton<Api.Models.Enumerations.TaskStatusEnum>>(bar).Parent as View);
            // The filter buttons end at the bar's right padding and start to the right of the back
            // button.
            Assert.Equal((0d, true), Host.Run(() => (bar.Width - bar.Padding.Right - buttons.Bounds.Right, buttons.X > Find<BackButton>(bar).Bounds.Right)));

            // A Left swipe shows the work bench task; after two Right swipes the pager is back at
            // the first task.
            Host.Run(() => slide.SelectionChangedCommand.Execute("Left"));
            Assert.Contains("Clear and wipe the work bench.", Host.Describe(page));
            Host.Run(() => slide.SelectionChangedCommand.Execute("Right"));
            Host.Run(() => slide.SelectionChangedCommand.Execute("Right"));
            Assert.Equal("1 / 5", slide.Pager);

            // The slide's buttons set the selected task's status: first NotOk, then OK.
            Host.Run(() => Find<ThumbDownButton>(page).SendClicked());
            Eventually(() => slide.SelectedTask.FilterStatus == Api.Models.Enumerations.TaskStatusEnum.NotOk);
            Host.Run(() => Find<ThumbUpButton>(page).SendClicked());
            Eventually(() => slide.SelectedTask.FilterStatus == Api.Models.Enumerations.TaskStatusEnum.Ok);

            // The detail command opens the slide detail page with the task's full description.
            Host.Run(() => slide.SlideDetailCommand.Execute(null));
            Assert.Contains("Check that the torque wrench clicks at 25 Nm.", Host.Describe(Host.WaitFor<TaskSlideDetailPage>()));
            Host.Run(() => { Host.CurrentPage.Navigation.PopAsync(); });

            // The action button offers a new action or comment for the slide's task.
            Host.Run(() => Find<ActionButton>(Host.WaitFor<MobileTaskSlidePage>()).SendClicked());
            // The popup offers Add comment; Add action opens the new action page, and the slide
            // keeps its selected task as the action's task.
            Assert.Contains("Add comment", Host.Describe(page));
            Host.Run(() => Find<Button>(page, b => b.Text == "Add action").SendClicked());
            Host.WaitFor<MIDALIA.Forms.Views.Actions.ActionNewPage>();
            Assert.Same(slide.SelectedTask, slide.ActionTask);
            Host.Run(() => { Host.CurrentPage.Navigation.PopAsync(); });

            // Back on the list, the counts follow the status the slide stored; the list's OK restores it.
            Host.Run(() => Find<ThumbDownButton>(Host.WaitFor<MobileTaskSlidePage>()).SendClicked());
            // The task is set to NotOk again before going back to the list.
            Eventually(() => slide.SelectedTask.FilterStatus == Api.Models.Enumerations.TaskStatusEnum.NotOk);
            Host.Run(() => { page.Navigation.PopAsync(); });
            // Area 1's stored shift tasks are read once; for each status, the list's count must
            // equal the number of stored tasks with that status.
            var stored = System.Threading.Tasks.Task.Run(() => MIDALIA.Core.App.Container.Resolve<MIDALIA.Core.ApiHandlers.ApiClient>().GetTasksAsync(1, "shift")).Result;
            Eventually(() => Host.CurrentPage == listPage && list.TaskFilter.GetStatuses().All(s => s.Count == stored.Count(t => t.Status == s.Status)));
            // The list's button is bound to the same object as the slide's selected task, so the
            // OK set in the list shows on the slide's task.
            Host.Run(() => Find<ThumbUpButton>(listPage, b => b.BindingContext == slide.SelectedTask).SendClicked());
            Eventually(() => slide.SelectedTask.FilterStatus == Api.Models.Enumerations.TaskStatusEnum.Ok);
        }

        [Fact]
        public void APropertyValueOutsideItsLimitsIsRefusedAndThePlannedTimeIsMeasuredWithTheStopwatch()
        {
            var overview = OpenOverview("Assembly line");
            Host.Run(() => ((TaskViewModel)overview.BindingContext).NavigateToTaskBarCommand.Execute(TaskPeriod.Shift));
            var list = (TaskListViewModel)Host.WaitFor<MobileTaskListPage>().BindingContext;
            Eventually(() => list.IsInitialized);
            Host.Run(() => list.DetailCommand.Execute(list.TaskFilter.FilteredList.First()));
            var page = Host.WaitFor<MobileTaskSlidePage>();
            var slide = (TaskSlideViewModel)page.BindingContext;
            // Reads from the server the value stored for one property of task 1.
            string Stored(int property) => System.Threading.Tasks.Task.Run(() => MIDALIA.Core.App.Container.Resolve<MIDALIA.Core.ApiHandlers.ApiClient>().GetTasksAsync(1)).Result.Single(t => t.Id == 1).Properties.Single(p => p.Id == property).Value;

            // The first property's popup takes a number; 35 lies outside 20 to 30, so the message
            // is shown and nothing is stored.
            Host.Run(() => slide.OpenPopupCommand.Execute(slide.SelectedTask.PropertyList[0]));
            Host.Run(() => Find<SfNumericTextBox>(page).Value = 35);
            Host.Run(() => slide.SelectedProperty.SubmitPopupCommand.Execute(null));
            Eventually(() => Host.Describe(page).Contains("The value must lie between 20 and 30."));
            Assert.Null(Stored(1));
            // 25 lies within the limits, so the popup closes and "25" is stored.
            Host.Run(() => Find<SfNumericTextBox>(page).Value = 25);
            Host.Run(() => slide.SelectedProperty.SubmitPopupCommand.Execute(null));
            Eventually(() => !slide.IsPropertyPopupOpen);
            Assert.Equal("25", Stored(1));

            // The second property is timed with the stopwatch of the selected property's view
            // model.
            Host.Run(() => slide.OpenPopupCommand.Execute(slide.SelectedTask.PropertyList[1]));
            var timer = slide.SelectedProperty;
            Host.Run(() => timer.StartTimerCommand.Execute(null));
            Assert.True(timer.TimerStarted);
            // Waits until the label shows between 1 and 9 seconds, so some time has been measured
            // before the pause.
            Eventually(() => System.Text.RegularExpressions.Regex.IsMatch(Host.Describe(page), "Label: 00:0[1-9]"));
            Host.Run(() => timer.PauseTimerCommand.Execute(null));
            Assert.True(timer.TimerPaused);
            // After pause and stop the timer is no longer started, and submitting stores the
            // measured time.
            Host.Run(() => timer.StopTimerCommand.Execute(null));
            Assert.False(timer.TimerStarted);
            Host.Run(() => timer.SubmitPopupCommand.Execute(null));
            // The expected value is PopupTimeTaken formatted with the invariant culture, so the
            // comparison does not depend on the machine's number format.
            Eventually(() => Stored(2) == timer.PopupTimeTaken?.ToString(System.Globalization.CultureInfo.InvariantCulture));
        }
    }
}
