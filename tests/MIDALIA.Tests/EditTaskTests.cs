using System;
using System.IO;
using System.Linq;
using Autofac;
using FormsHost;
using MIDALIA.Api.Models.Enumerations;
using MIDALIA.Core.ApiHandlers;
using MIDALIA.Core.Interfaces;
using MIDALIA.Core.Models.Tasks;
using MIDALIA.Core.ViewModels.Tasks.Editing;
using MIDALIA.Forms.Controls;
using MIDALIA.Forms.Controls.Buttons;
using MIDALIA.Forms.Controls.DateTimePicker;
using MIDALIA.Forms.Controls.RecurrencyEditing;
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
        /// Logs in as the manager in the warehouse, opens the task's editor and presses change.
        /// </summary>
        private static EditTaskPage OpenEditor(int templateId)
        {
            Login(Start(TargetIdiom.Tablet), "manager", "manager1");
            var areas = Host.WaitFor<WorkAreaPage>();
            Eventually(() => Host.Describe(areas).Contains("Warehouse"));
            Tap(areas, "Warehouse");
            Host.Run(Find<SfButton>(areas, b => b.Command != null).SendClicked);
            Eventually(() => !(Host.CurrentPage is WorkAreaPage));
            Host.Run(() => MIDALIA.Core.App.Container.Resolve<INavigationService>().NavigateToAsync<EditTaskViewModel>(new BasicTaskModel { TemplateId = templateId }));
            var page = Host.WaitFor<EditTaskPage>();
            Eventually(() => ((EditTaskViewModel)page.BindingContext).Dates != null);
            Host.Run(Find<Button>(Find<TaskTemplateEditingEnableEditingControl>(page)).SendClicked);
            return page;
        }

        private static void Click(Page page, string text) => Host.Run(Find<Button>(page, b => b.Text == text).SendClicked);

        [Fact]
        public void CancelLeavesTheTaskAndSaveStoresItsNamePictureAndPlannedTime()
        {
            var page = OpenEditor(30);
            Host.Run(() => Find<Entry>(page).Text = "Sweep the dock");
            Host.Run(Find<BackButton>(page).SendClicked);
            Eventually(() => !(Host.CurrentPage is EditTaskPage));
            Assert.Equal("Sweep loading dock", Api.GetTaskTemplateAsync(30).Result.Name);

            page = OpenEditor(30);
            Camera.PhotoInView = Path.Combine(AppContext.BaseDirectory, "media", "packaging.png");
            Host.Run(() =>
            {
                Find<Entry>(page).Text = "Sweep the dock";
                Find<Entry>(page, e => e.Keyboard == Keyboard.Numeric).Text = "20";
                Find<Button>(page, b => b.Text == "Edit photo").SendClicked();
                Find<SubmitButton>(page).SendClicked();
            });

            Eventually(() => !(Host.CurrentPage is EditTaskPage));
            var template = Api.GetTaskTemplateAsync(30).Result;
            Assert.Equal(20, template.PlannedTime);
            Assert.StartsWith("api/media/", template.Picture);
            Assert.Equal("Sweep the dock", Api.GetTasksAsync(3).Result.Single(t => t.Id == 100).Name);
        }

        [Fact]
        public void RecurrenceSavesAWeeklyRuleAndPlansItsTasksFromTheStartDate()
        {
            var page = OpenEditor(31);
            Click(page, "Recurrence");
            var recurrence = Host.WaitFor<EditTaskRecurrencePage>();
            var start = DateTime.Today.AddDays(14);
            Host.Run(() =>
            {
                Find<Picker>(recurrence).SelectedItem = RecurrencyTypeEnum.Week;
                var editor = Find<RecurrencyEditorWeek>(recurrence);
                Find<NullableDateTimePicker>(editor).NullableDateTime = start;
                Find<Entry>(editor).Text = "2";
                foreach (var day in Host.Descendants(editor).OfType<SfCheckBox>().Where(c => c.BindingContext is WeekRecurrencyEditorViewModel.WeekdayOption o && (o.Key == DayOfWeek.Monday || o.Key == DayOfWeek.Friday)))
                    day.IsChecked = true;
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
            Assert.All(planned, due => Assert.True(due >= start && (due.DayOfWeek == DayOfWeek.Monday || due.DayOfWeek == DayOfWeek.Friday)));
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
                Click(instructions, "Add step");
                Host.Descendants(instructions).OfType<CustomEditor>().Last().Text = "Label the rack.";
                Host.Descendants(instructions).OfType<SfButton>().Where(b => b.Command == viewModel.AddMediaToStepCommand).Last().SendClicked();
                Host.Descendants(instructions).OfType<SfButton>().First(b => b.Command == viewModel.DeleteStepCommand).SendClicked();
            });
            Assert.Equal(new[] { "Step1", "Step2" }, Host.Run(() => Host.Descendants(instructions).OfType<Label>().Where(l => l.FormattedText != null).Select(l => l.FormattedText.ToString()).ToArray()));
            Host.Run(Find<SubmitButton>(instructions).SendClicked);

            Eventually(() => Host.CurrentPage is EditTaskPage);
            var steps = Api.GetStepsAsync(32).Result;
            Assert.Equal(new[] { "Look for bent beams.", "Label the rack." }, steps.Select(s => s.Description));
            Assert.Equal(new[] { 1, 2 }, steps.Select(s => s.Index));
            Assert.StartsWith("api/media/", steps[1].Picture);
        }
    }
}
