/*
 * Exercises the task template editor through the hosted app as the manager in the Warehouse area.
 * The editor is reached either from a task's slide on the phone or by navigating straight to its
 * view model on the tablet. Every opened editor goes through ChangeIn, which waits for the
 * editor's dates before pressing the control that enables editing. After saving, each test reads
 * the template, its planned tasks or its steps back through the API. Camera.PhotoInView is pointed
 * at a bundled picture before any photo button is pressed.
 */
using System;
using System.IO;
using System.Linq;
using Autofac;
using FormsHost;
using MIDALIA.Api.Models.Enumerations;
using MIDALIA.Core.Enumerations;
using MIDALIA.Core.ViewModels;
using MIDALIA.Core.ApiHandlers;
using MIDALIA.Core.Interfaces;
using MIDALIA.Core.Models.Tasks;
using MIDALIA.Core.ViewModels.Tasks.Editing;
using MIDALIA.Forms.Controls;
using MIDALIA.Forms.Controls.Buttons;
using MIDALIA.Forms.Controls.DateTimePicker;
using MIDALIA.Forms.Controls.RecurrencyEditing;
using MIDALIA.Forms.PhoneViews.Menu;
using MIDALIA.Forms.PhoneViews.Tasks;
using MIDALIA.Forms.Views;
using Syncfusion.XForms.Buttons;
using Xamarin.Forms;
using Xunit;
using static MIDALIA.Tests.AppDriver;

namespace MIDALIA.Tests
{
    [Collection("app")]
    public class EditTaskTests
    {
        private static ApiClient Api => MIDALIA.Core.App.Container.Resolve<ApiClient>();

        /// <summary>
        /// Logs in as the manager in the warehouse.
        /// </summary>
        private static void EnterWarehouse(TargetIdiom idiom)
        {
            Login(Start(idiom), "manager", "manager1");
            // The area list comes from the server, so the tap waits until the view model reports
            // HasItems.
            Eventually(() => Host.CurrentPage.BindingContext is WorkAreaViewModel viewModel && viewModel.HasItems);
            var areas = Host.CurrentPage;
            Tap(areas, "Warehouse");
            // Continue runs through the view model's command rather than through a button.
            Host.Run(() => ((WorkAreaViewModel)areas.BindingContext).ContinueButtonCommand.Execute(null));
            // Done once the current page is no longer bound to the area view model.
            Eventually(() => !(Host.CurrentPage.BindingContext is WorkAreaViewModel));
        }

        /// <summary>
        /// Opens the editor of the template's task and presses change.
        /// </summary>
        private static EditTaskPage OpenEditor(int templateId)
        {
            EnterWarehouse(TargetIdiom.Tablet);
            // Navigates straight to the editor with a task model that carries only the template
            // id, skipping the task lists.
            Host.Run(() => MIDALIA.Core.App.Container.Resolve<INavigationService>().NavigateToAsync<EditTaskViewModel>(new BasicTaskModel { TemplateId = templateId }));
            return ChangeIn(Host.WaitFor<EditTaskPage>());
        }

        private static EditTaskPage ChangeIn(EditTaskPage page)
        {
            // The editor's Dates being set is taken as the sign that it has loaded before editing
            // is enabled.
            Eventually(() => ((EditTaskViewModel)page.BindingContext).Dates != null);
            // Pressing the Button inside the enable-editing control makes the editor's fields
            // editable.
            Host.Run(Find<Button>(Find<TaskTemplateEditingEnableEditingControl>(page)).SendClicked);
            return page;
        }

        private static void Click(Page page, string text) => Host.Run(Find<Button>(page, b => b.Text == text).SendClicked);

        [Fact]
        public void TheSlidesEditButtonOpensTheEditorWhereCancelLeavesTheTaskAndSaveStoresIt()
        {
            EnterWarehouse(TargetIdiom.Phone);
            var menu = Host.WaitFor<MobileMenuPage>();
            // The tab index comes from the Tab enum's TASKS value.
            Host.Run(() => menu.CurrentPage = menu.Children[(int)Tab.TASKS]);
            var overview = Host.Run(() => (TaskViewModel)((NavigationPage)menu.CurrentPage).CurrentPage.BindingContext);
            Host.Run(() => overview.NavigateToTaskBarCommand.Execute(TaskPeriod.Shift));
            var listPage = Host.WaitFor<MobileTaskListPage>();
            var list = (TaskListViewModel)listPage.BindingContext;
            Eventually(() => list.IsInitialized);
            // Opens the slide of the named task from the list's filtered items.
            Host.Run(() => list.DetailCommand.Execute(list.TaskFilter.FilteredList.Single(t => t.Name == "Sweep loading dock")));
            var slide = Host.WaitFor<MobileTaskSlidePage>();
            // The predicate skips hidden edit buttons, so only the visible one is clicked.
            void Edit() => Host.Run(Find<EditButton>(slide, b => b.IsVisible).SendClicked);

            Edit();
            var page = ChangeIn(Host.WaitFor<EditTaskPage>());
            Host.Run(() => Find<Entry>(page).Text = "Sweep the dock");
            // Going back without submitting must leave the stored name of template 30 unchanged.
            Host.Run(Find<BackButton>(page).SendClicked);
            Eventually(() => Host.CurrentPage == slide);
            Assert.Equal("Sweep loading dock", Api.GetTaskTemplateAsync(30).Result.Name);

            Edit();
            page = ChangeIn(Host.WaitFor<EditTaskPage>());
            Camera.PhotoInView = Path.Combine(AppContext.BaseDirectory, "media", "packaging.png");
            Host.Run(() =>
            {
                Find<Entry>(page).Text = "Sweep the dock";
                Find<Editor>(page).Text = "Also the ramp";
                // The entry with the numeric keyboard is the planned time; the 20 comes back as
                // PlannedTime.
                Find<Entry>(page, e => e.Keyboard == Keyboard.Numeric).Text = "20";
                Find<Button>(page, b => b.Text == "Edit photo").SendClicked();
                // All edits, the photo and the submit run in one Host.Run call, in this order.
                Find<SubmitButton>(page).SendClicked();
            });

            Eventually(() => Host.CurrentPage == slide);
            var template = Api.GetTaskTemplateAsync(30).Result;
            Assert.Equal(20, template.PlannedTime);
            // The uploaded photo is stored as a path under api/media/.
            Assert.StartsWith("api/media/", template.Picture);
            Assert.Contains("Sweep the dock", Host.Describe(slide));
            Assert.Contains("Also the ramp", Host.Describe(slide));
            // Checks for a CustomImage showing exactly the stored picture path.
            bool ShowsPicture(Page shown) => Host.Run(() => Host.Descendants(shown).OfType<CustomImage>().Any(i => i.ImageUrl == template.Picture));
            Assert.True(ShowsPicture(slide));
            Host.Run(() => { slide.Navigation.PopAsync(); });
            // After the slide is popped, the list must also show the new name and picture.
            Eventually(() => Host.Describe(listPage).Contains("Sweep the dock") && ShowsPicture(listPage));
        }

        [Fact]
        public void RecurrenceSavesAWeeklyRuleAndPlansItsTasksFromTheStartDate()
        {
            var page = OpenEditor(31);
            Click(page, "Recurrence");
            var recurrence = Host.WaitFor<EditTaskRecurrencePage>();
            // The start is two weeks ahead, so the planned tasks can be checked against it.
            var start = DateTime.Today.AddDays(14);
            Host.Run(() =>
            {
                Find<Picker>(recurrence).SelectedItem = RecurrencyTypeEnum.Week;
                var editor = Find<RecurrencyEditorWeek>(recurrence);
                Find<NullableDateTimePicker>(editor).NullableDateTime = start;
                // The first date picker is the start and the last is the end, set 14 days after
                // the start.
                Host.Descendants(editor).OfType<NullableDateTimePicker>().Last().NullableDateTime = start.AddDays(14);
                // The interval entry is set to 2, which the stored rule reports as Week.
                Find<Entry>(editor).Text = "2";
                // Only the weekday boxes whose bound option is Monday or Friday are ticked.
                foreach (var day in Host.Descendants(editor).OfType<SfCheckBox>().Where(c => c.BindingContext is WeekRecurrencyEditorViewModel.WeekdayOption o && (o.Key == DayOfWeek.Monday || o.Key == DayOfWeek.Friday)))
                    day.IsChecked = true;
                // The end picker's MinimumDate must follow the chosen start.
                Assert.Equal(start, Host.Descendants(editor).OfType<NullableDateTimePicker>().Last().MinimumDate);
                Find<SubmitButton>(recurrence).SendClicked();
            });

            Eventually(() => Host.CurrentPage is EditTaskPage);
            var rule = Api.GetTaskTemplateAsync(31).Result.Recurrency;
            Assert.Equal(RecurrencyTypeEnum.Week, rule.Type);
            Assert.Equal(2, rule.Week);
            Assert.Equal(new[] { DayOfWeek.Monday, DayOfWeek.Friday }, rule.Weekdays);
            var planned = Api.GetTasksAsync(3).Result.Where(t => t.TemplateId == 31).Select(t => t.DueAt).ToList();
            Assert.NotEmpty(planned);
            // Every planned task of template 31 must fall on a Monday or Friday on or after the
            // start date.
            Assert.All(planned, due => Assert.True(due >= start && (due.DayOfWeek == DayOfWeek.Monday || due.DayOfWeek == DayOfWeek.Friday)));

            // "Once" on a date before that range plans its one task on its date.
            Click(page, "Recurrence");
            recurrence = Host.WaitFor<EditTaskRecurrencePage>();
            Host.Run(() =>
            {
                Find<Picker>(recurrence).SelectedItem = RecurrencyTypeEnum.NoRecurrency;
                var editor = Find<ReccurencyEditorNoReccurency>(recurrence);
                Find<CustomDatePicker>(editor).PickedDate = DateTime.Today.AddDays(3);
                Host.Descendants(editor).OfType<SfCheckBox>().ElementAt(1).IsChecked = true;
                Find<SubmitButton>(recurrence).SendClicked();
            });
            Eventually(() => Host.CurrentPage is EditTaskPage);
            // The task is due at 14:00 on the picked date; Single also proves that no weekly task
            // from the later start remains in the future.
            Assert.Equal(DateTime.Today.AddDays(3).AddHours(14), Api.GetTasksAsync(3).Result.Single(t => t.TemplateId == 31 && t.DueAt > DateTime.Now).DueAt);
        }

        [Fact]
        public void InstructionsAddAStepWithAPhotoRemoveOneAndSave()
        {
            var page = OpenEditor(32);
            Click(page, "Instructions");
            var instructions = Host.WaitFor<EditTaskInstructionsPage>();
            var viewModel = (EditTaskViewModel)instructions.BindingContext;
            Camera.PhotoInView = Path.Combine(AppContext.BaseDirectory, "media", "packaging.png");
            Host.Run(() =>
            {
                // Click is called inside Host.Run here, and every step shares the one call, so the
                // new step's editor exists when its text is set.
                Click(instructions, "Add step");
                Host.Descendants(instructions).OfType<CustomEditor>().Last().Text = "Label the rack.";
                // The last media button belongs to the new step and adds the picture set above.
                Host.Descendants(instructions).OfType<SfButton>().Where(b => b.Command == viewModel.AddMediaToStepCommand).Last().SendClicked();
                // The first delete button removes the first step, and the remaining labels
                // renumber to Step1 and Step2.
                Host.Descendants(instructions).OfType<SfButton>().First(b => b.Command == viewModel.DeleteStepCommand).SendClicked();
            });
            Assert.Equal(new[] { "Step1", "Step2" }, Host.Run(() => Host.Descendants(instructions).OfType<Label>().Where(l => l.FormattedText != null).Select(l => l.FormattedText.ToString()).ToArray()));
            Host.Run(Find<SubmitButton>(instructions).SendClicked);

            Eventually(() => Host.CurrentPage is EditTaskPage);
            var steps = Api.GetStepsAsync(32).Result;
            Assert.Equal(new[] { "Look for bent beams.", "Label the rack." }, steps.Select(s => s.Description));
            // Indices are stored from 1 and are contiguous after the deletion.
            Assert.Equal(new[] { 1, 2 }, steps.Select(s => s.Index));
            // Only the new step, now second, carries the uploaded photo path.
            Assert.StartsWith("api/media/", steps[1].Picture);
        }
    }
}
