/*
 * Exercises skill assessments in three ways. Items are scored from the list's popup and from the
 * slide page, and the scores are read back from the server. Signing by both sides completes an
 * assessment, which is then checked in the completed list and as a PDF. The score list's range and
 * colours are also checked. Areas and pages are reached through InstructionTests' EnterArea and
 * OpenInArea, and scores are picked through the SfButton bound to each ScoreModel.
 */
using System.Linq;
using FormsHost;
using Autofac;
using MIDALIA.Core.ApiHandlers;
using MIDALIA.Core.Helpers;
using MIDALIA.Core.Interfaces;
using MIDALIA.Core.Models.Assessments;
using MIDALIA.Core.Models.Audits;
using MIDALIA.Core.ViewModels.Assessments;
using MIDALIA.Forms.Controls;
using MIDALIA.Forms.Controls.Buttons;
using MIDALIA.Forms.Controls.Lists;
using SkiaSharp.Views.Forms;
using MIDALIA.Forms.Views.Assessments;
using MIDALIA.Forms.Views.Partial;
using Syncfusion.ListView.XForms;
using Syncfusion.XForms.Buttons;
using Xamarin.Forms;
using Xunit;
using static MIDALIA.Tests.AppDriver;
using static MIDALIA.Tests.InstructionTests;

namespace MIDALIA.Tests
{
    [Collection("app")]
    public class AssessmentTests
    {
        /// <summary>
        /// Presses the score's button in the open score popup.
        /// </summary>
        private static void PickScore(Page page, int score) => Host.Run(() =>
            Find<SfButton>(page, b => b.BindingContext is ScoreModel s && s.Number == score).SendClicked());

        [Fact]
        public void AnItemScoredFromThePopupTakesTheScoresColourAndTheServerStoresItAlsoFromTheSlide()
        {
            Tap(Find<MenuNewControl>(EnterArea("Assembly line")), "Ongoing assessment");
            var page = Host.WaitFor<AssessmentsInstructionItemsPage>();
            var viewModel = (AssessmentInstructionItemsViewModel)page.BindingContext;
            // Waits for the first skill instruction's two items; the left arrow is hidden on the
            // first instruction.
            Eventually(() => viewModel.InstructionsFilter.ItemsCount == 2);
            Assert.Contains("Setting the torque", Host.Describe(page));
            Assert.False(viewModel.IsLeftArrowVisible);

            var scoreButton = Host.Run(() => Find<ScoreButton>(page, b => ((MIDALIA.Core.Models.Assessments.BasicAssessmentInstructionItemModel)b.BindingContext).Name == "Sets the scale"));
            Host.Run(scoreButton.SendClicked);
            Assert.True(viewModel.IsScorePopupOpen);
            PickScore(page, 4);
            // Picking 4 closes the popup and shows the score on the button, coloured green as the
            // top third of 1 to 5.
            Eventually(() => scoreButton.Text == "4");
            Assert.Equal(ScoreColorCalculator.Green, scoreButton.BackgroundColor);
            Assert.False(viewModel.IsScorePopupOpen);

            // Opens the slide page at the last item, so its position reads 2/2, and scores that
            // item 1 there.
            Host.Run(() => viewModel.NavigateToCarouselViewCommand.Execute(viewModel.InstructionsFilter.FilteredList.Last()));
            var slide = Host.WaitFor<AssessmentsSlidePage>();
            Assert.Contains("2/2", Host.Describe(slide));
            Host.Run(Find<ScoreButton>(slide).SendClicked);
            PickScore(slide, 1);
            Eventually(() => Find<ScoreButton>(slide).Text == "1");

            // Both scores reached the server in item order: 4 from the list, 1 from the slide.
            var stored = new ApiClient().GetAssessmentAsync(1).Result.SkillInstructions[0].InstructionItems;
            Assert.Equal(new int?[] { 4, 1 }, stored.Select(i => i.Score));
            Host.Run(() => slide.SendBackButtonPressed());
            // Next moves to the second instruction; it is the last, so the right arrow hides.
            Host.Run(() => viewModel.NextCommand.Execute(null));
            Assert.Equal("Working safely", viewModel.CurrentAssessmentSkillInstruction.Name);
            Assert.False(viewModel.IsRightArrowVisible);
        }

        /// <summary>
        /// Draws one stroke on a signature pad. It sends a pan start, a move of 40 by 10 and a
        /// completion, all with gesture id 1, through Xamarin.Forms' IPanGestureController, which
        /// PanGestureRecognizer implements.
        /// </summary>
        private static void Draw(SKCanvasView pad) => Host.Run(() =>
        {
            IPanGestureController pan = (PanGestureRecognizer)pad.GestureRecognizers[0];
            pan.SendPanStarted(pad, 1);
            pan.SendPan(pad, 40, 10, 1);
            pan.SendPanCompleted(pad, 1);
        });

        [Fact]
        public void SigningByAssessorAndAssessedCompletesTheAssessmentWhichTheCompletedListShowsWithItsScoresAndAsPdf()
        {
            Tap(Find<MenuNewControl>(EnterArea("Assembly line")), "Completed assessments");
            var none = Host.WaitFor<CompletedAssessmentsPage>();
            // With no completed assessment, the empty view's container lies to the right of the
            // list's bounds.
            Assert.True(Host.Run(() => ((View)Find<EmptyView>(none).Parent).X > Find<PullToRefreshList<AssessmentsModel>>(none).Bounds.Right));
            // Assessment 3 is opened directly; its submit button leads to the signing page.
            Host.Run(() => MIDALIA.Core.App.Container.Resolve<INavigationService>().NavigateToAsync<AssessmentInstructionItemsViewModel>(3));
            var items = Host.WaitFor<AssessmentsInstructionItemsPage>();
            Eventually(() => ((AssessmentInstructionItemsViewModel)items.BindingContext).CurrentAssessmentSkillInstruction != null);
            Host.Run(Find<SubmitButton>(items).SendClicked);
            var page = Host.WaitFor<AssessmentSignPage>();
            var submit = Host.Run(() => Find<SubmitButton>(page));
            Draw(Host.Run(() => Find<SKCanvasView>(page)));
            // One signature is not enough: submit stays disabled until the name is typed and the
            // last pad is drawn on.
            Assert.False(Host.Run(() => submit.IsEnabled));
            Host.Run(() => Find<Entry>(page).Text = "Paul Packer");
            Draw(Host.Run(() => Host.Descendants(page).OfType<SKCanvasView>().Last()));
            Assert.True(Host.Run(() => submit.IsEnabled));
            Host.Run(submit.SendClicked);

            var completed = Host.WaitFor<CompletedAssessmentsPage>();
            var viewModel = (CompletedAssessmentsViewModel)completed.BindingContext;
            Eventually(() => viewModel.SelectedAssessment?.Id == 3);
            var shown = Host.Describe(completed);
            Assert.Contains("Label printer skills", shown);
            Assert.Contains("Changing the roll", shown);
            // The average 3.00 appears in the formatted text of exactly two labels.
            Assert.True(Host.Run(() => Host.Descendants(completed).OfType<Label>().Count(l => l.FormattedText?.ToString() == "Average score: 3.00") == 2));
            // Signatures are listed with the logged-in operator first and the typed name second.
            Assert.Equal(new[] { "Olga Operator", "Paul Packer" }, viewModel.SelectedAssessment.Signatures.Select(s => s.SignedBy));
            Assert.Contains(viewModel.CompletedAssessments, a => a.Name == "Conveyor skills");

            Host.Run(Find<SubmitButton>(completed).SendClicked);
            var pdf = Host.WaitFor<MIDALIA.Forms.Views.ChecklistPdfPage>();
            // The PDF stream is built asynchronously; a non-empty stream shows the document was
            // produced.
            Eventually(() => ((MIDALIA.Core.ViewModels.ChecklistPdfViewModel)pdf.BindingContext).PdfDocumentStream?.Length > 0);
            Host.Run(() => { pdf.Navigation.PopAsync(); });
            Host.WaitFor<CompletedAssessmentsPage>();
            Host.Run(() => { completed.Navigation.PopAsync(); });
            // Popping the PDF page and the new completed page returns to the first, empty one, so
            // signing pushed a new completed page.
            Eventually(() => Host.CurrentPage == none);
        }

        [Fact]
        public void TheScoreListRunsFromTheLowestToTheHighestScoreOnItsThirdsColoursAndAnUnscoredItemKeepsItsEmptyColour()
        {
            OpenInArea<AssessmentInstructionItemsViewModel>("Assembly line", 1);
            var page = Host.WaitFor<AssessmentsInstructionItemsPage>();
            var viewModel = (AssessmentInstructionItemsViewModel)page.BindingContext;
            Eventually(() => viewModel.Scores != null);

            // The range 1 to 5 is split in thirds: 1 and 2 red, 3 orange, 4 and 5 green.
            Assert.Equal(new[] { 1, 2, 3, 4, 5 }, viewModel.Scores.Select(s => s.Number));
            Assert.Equal(new[] { ScoreColorCalculator.Red, ScoreColorCalculator.Red, ScoreColorCalculator.Orange, ScoreColorCalculator.Green, ScoreColorCalculator.Green },
                viewModel.Scores.Select(s => s.Color));
            Host.Run(() => viewModel.NextCommand.Execute(null));
            // Only the visible score button is taken, the one for Wears gloves on the second
            // instruction, which has no score.
            var unscored = Host.Run(() => Find<ScoreButton>(page, b => b.IsVisible && b.BindingContext is MIDALIA.Core.Models.Assessments.BasicAssessmentInstructionItemModel i && i.Name == "Wears gloves"));
            Assert.Null(unscored.Score);
            Assert.Equal(unscored.EmptyBackgroundColor, unscored.BackgroundColor);
        }
    }
}
