/*
 * Tests audits on the phone: a scored audit with a skipped item, and a thumbs audit taken through
 * signing to its completed page. The score total and colour rules are also called directly.
 * OpenAudit reaches a template's new audit from the menu's fourth tab. Of and Score find an item's
 * controls through their bound BasicTaskTemplateModel. Results are checked in the view models and
 * in what ApiClient reads back from the server.
 */
using System.Linq;
using System.Threading.Tasks;
using Autofac;
using FormsHost;
using MIDALIA.Api.Models.Checklists;
using MIDALIA.Api.Models.Enumerations;
using MIDALIA.Core.ApiHandlers;
using MIDALIA.Core.Helpers;
using MIDALIA.Core.Models.Audits;
using MIDALIA.Core.Models.Tasks;
using MIDALIA.Core.ViewModels;
using MIDALIA.Core.ViewModels.Audits;
using MIDALIA.Forms.Controls;
using MIDALIA.Forms.Controls.Buttons;
using MIDALIA.Forms.Controls.ViewCells;
using MIDALIA.Forms.PhoneViews.Menu;
using MIDALIA.Forms.Views;
using MIDALIA.Forms.Views.Audits;
using MIDALIA.Forms.Views.Shared;
using SkiaSharp.Views.Forms;
using Syncfusion.XForms.Buttons;
using Xamarin.Forms;
using Xunit;
using static MIDALIA.Tests.AppDriver;

namespace MIDALIA.Tests
{
    [Collection("app")]
    public class AuditTests
    {
        /// <summary>
        /// Resolves the client from the app's container on every use.
        /// </summary>
        private static ApiClient Api => MIDALIA.Core.App.Container.Resolve<ApiClient>();

        /// <summary>
        /// From the phone menu's audit tab to the template's new audit.
        /// </summary>
        private static AuditTaskTemplatesPage OpenAudit(string template)
        {
            MenuTests.EnterArea(TargetIdiom.Phone, "Warehouse");
            var menu = Host.WaitFor<MobileMenuPage>();
            // The audit tab is selected by its index, Children[3].
            Host.Run(() => menu.CurrentPage = menu.Children[3]);
            Eventually(() => Host.Describe(menu).Contains(template));
            // Each template's button carries its AuditTemplateModel as the command parameter.
            Host.Run(Find<SfButton>(menu, b => (b.CommandParameter as AuditTemplateModel)?.Name == template).SendClicked);
            var page = Host.WaitFor<AuditTaskTemplatesPage>();
            Eventually(() => ((AuditTaskTemplatesViewModel)page.BindingContext).IsInitialized);
            return page;
        }

        private static T Of<T>(Page page, string item) where T : Element =>
            Host.Run(() => Find<T>(page, b => (b.BindingContext as BasicTaskTemplateModel)?.Name == item));

        /// <summary>
        /// Opens the item's score list and picks the score.
        /// </summary>
        private static void Score(Page page, string item, int score)
        {
            Host.Run(Of<ScoreButton>(page, item).SendClicked);
            // The score list appears after the popup opens; its buttons carry their score as an
            // int command parameter.
            Eventually(() => Host.Descendants(page).OfType<SfButton>().Any(b => b.CommandParameter is int n && n == score));
            Host.Run(Find<SfButton>(page, b => b.CommandParameter is int n && n == score).SendClicked);
        }

        [Fact]
        public void DoingAScoredAuditStoresEachScoreAndTheTotalAndColoursTheScores()
        {
            var page = OpenAudit("Racking inspection");
            var viewModel = (AuditTaskTemplatesViewModel)page.BindingContext;
            Assert.Equal(new[] { 1, 2, 3, 4, 5 }, viewModel.Scores.Select(s => s.Number));

            Score(page, "Uprights straight", 4);
            Score(page, "Beams locked", 2);
            Host.Run(Of<SkipButton>(page, "Load signs").SendClicked);

            Assert.False(viewModel.IsScorePopupOpen);
            Assert.Equal(ScoreColorCalculator.Green, Host.Run(() => Of<ScoreButton>(page, "Uprights straight").BackgroundColor));
            Assert.Equal(ScoreColorCalculator.Red, Host.Run(() => Of<ScoreButton>(page, "Beams locked").BackgroundColor));
            Checklist Stored() => Task.Run(() => Api.GetChecklistAsync("audits", viewModel.SelectedChecklist.Id)).Result;
            // The skip is waited for first, so the stored scores and total are read only after the
            // third item's save has arrived.
            Eventually(() => Stored().Items[2].Status == TaskStatusEnum.Skipped);
            var stored = Stored();
            Assert.Equal(new int?[] { 4, 2, null }, stored.Items.Select(i => i.Score));
            // 60 is the share of the best possible score: (4 + 2) / (2 × 5), with the skipped item
            // left out.
            Assert.Equal(60, stored.TotalScore);

            // ChecklistTests.Comment adds the comment to the skipped item, and it is read back as
            // that item's comment text.
            ChecklistTests.Comment(page, "Load signs", "Two bays unmarked.");
            Assert.Equal("Two bays unmarked.", Stored().Items[2].Comment.CommentText);
            // Tapping the item's title opens the slide page on that item, and its detail shows the
            // comment.
            Tap(page, "Load signs");
            var slide = Host.WaitFor<AuditSlidePage>();
            var slideViewModel = (AuditSlideViewModel)slide.BindingContext;
            Assert.Equal("Load signs", slideViewModel.SelectedItem.Name);
            Assert.Contains("Load signs", Host.Describe(slide));
            Host.Run(() => slideViewModel.DetailCommand.Execute(slideViewModel.SelectedItem));
            Assert.Contains("Two bays unmarked.", Host.Describe(Host.WaitFor<ItemsDetailPage>()));
        }

        [Fact]
        public void SigningAnAuditWaitsForTheSignatureThenShowsItCompletedWithItsScoreAndItems()
        {
            var page = OpenAudit("Safety walk");
            Host.Run(Of<ThumbUpButton>(page, "Walkways free").SendClicked);
            Host.Run(Of<ThumbDownButton>(page, "Lighting works").SendClicked);
            // Sign is tapped only after TasksDone turns true, once both items are answered.
            Eventually(() => Find<SignButtonTemplate>(page).TasksDone == true);
            Tap(Host.Run(() => Find<SignButtonTemplate>(page)), "Sign");

            var sign = Host.WaitFor<AuditSignPage>();
            var signViewModel = (AuditSignViewModel)sign.BindingContext;
            var submit = Host.Run(() => Find<SubmitButton>(sign));
            // While the view model is busy, submit is disabled and the page stays put.
            Host.Run(() => signViewModel.IsBusy = true);
            Assert.False(Host.Run(() => submit.IsEnabled));
            Assert.Same(sign, Host.Run(() => Host.CurrentPage));
            Host.Run(() =>
            {
                // Only a pan start reaches the pad, with no movement; the completed signature
                // later shows no image.
                IPanGestureController pan = (PanGestureRecognizer)Find<SKCanvasView>(sign).GestureRecognizers[0];
                pan.SendPanStarted(Find<SKCanvasView>(sign), 1);
            });
            Host.Run(submit.SendClicked);

            var completed = Host.WaitFor<CompletedAuditPage>();
            var viewModel = (CompletedAuditViewModel)completed.BindingContext;
            Eventually(() => viewModel.SelectedAudit?.Name == "Safety walk");
            // One thumbs up out of two answers gives 50.
            Assert.Equal(50, viewModel.SelectedAuditTotalScore);
            Assert.Equal("Olga Operator", viewModel.SelectedAudit.Signature.SignedBy);
            Assert.Equal(new[] { TaskStatusEnum.Ok, TaskStatusEnum.NotOk }, viewModel.SelectedAuditTasks.Select(t => t.TaskStatus));
            Assert.Contains("Completed by Olga Operator", Host.Describe(completed));
            Assert.Empty(Host.Run(() => Host.Descendants(Find<CompletedSignature>(completed)).OfType<Image>().ToList()));

            // Opening an item's detail and popping back twice ends on the phone menu.
            Tap(completed, "Lighting works");
            var detail = Host.WaitFor<ItemsDetailPage>();
            Host.Run(() => { detail.Navigation.PopAsync(); });
            Host.WaitFor<CompletedAuditPage>();
            Host.Run(() => { completed.Navigation.PopAsync(); });
            Host.WaitFor<MobileMenuPage>();
        }

        [Fact]
        public void AuditTotalIsTheShareOfTheHighestScoresOrOfTheOkAnswersLeavingOutSkippedAndOpenItems()
        {
            ChecklistItem Item(TaskStatusEnum status, int? score = null) => new ChecklistItem { Status = status, Score = score };

            // Score type with best 5: 4 + 2 out of 2 × 5 gives 60, and the skipped and to-do items
            // count for nothing.
            Assert.Equal(60, AuditScore.Total(ScoreTypeEnum.Score, 5, new[] { Item(TaskStatusEnum.Ok, 4), Item(TaskStatusEnum.Ok, 2), Item(TaskStatusEnum.Skipped), Item(TaskStatusEnum.Todo) }));
            // Thumbs: 2 Ok out of 3 answered is 66.7, rounded to 67; the skipped item is left out.
            Assert.Equal(67, AuditScore.Total(ScoreTypeEnum.Thumbs, 0, new[] { Item(TaskStatusEnum.Ok), Item(TaskStatusEnum.Ok), Item(TaskStatusEnum.NotOk), Item(TaskStatusEnum.Skipped) }));
            // With no counted item the total is 0.
            Assert.Equal(0, AuditScore.Total(ScoreTypeEnum.Thumbs, 0, new[] { Item(TaskStatusEnum.Skipped) }));
        }

        [Theory]
        [InlineData(1, 5, 1, "Red")]
        [InlineData(1, 5, 2, "Red")]
        [InlineData(1, 5, 3, "Orange")]
        [InlineData(1, 5, 4, "Green")]
        [InlineData(0, 10, 6, "Orange")]
        [InlineData(0, 10, 7, "Green")]
        [InlineData(3, 3, 3, "Green")]
        public void ScoreColourIsRedInTheLowestThirdOrangeInTheMiddleGreenInTheTop(int min, int max, int score, string colour)
        {
            // The colour follows thirds of the range. For 1 to 5 the splits fall near 2.33 and
            // 3.67, so 2 is red, 3 orange and 4 green. For 0 to 10 they fall near 3.33 and 6.67,
            // so 6 is orange and 7 green. A one-value range, 3 to 3, gives green.
            var expected = colour == "Red" ? ScoreColorCalculator.Red : colour == "Orange" ? ScoreColorCalculator.Orange : ScoreColorCalculator.Green;
            Assert.Equal(expected, ScoreColorCalculator.Create(min, max)(score));
        }
    }
}
