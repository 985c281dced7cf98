/*
 * Loads one assessment and shows the items of one of its skill instructions at a time, through a
 * filter. Init fetches the assessment by id, or takes the first that GetAssessmentsAsync returns
 * for the current work area. The previous, next and sign commands, ShowSkill and ScoreAsync all
 * read the assessment field, which stays null until Init has loaded it. Scoring takes two steps:
 * OpenScoreCommand remembers the tapped item in scoredItem and opens the popup, then
 * TaskScoreCommand passes that item and the picked score to ScoreAsync. AssessmentsSlideViewModel
 * gets this instance and reuses its filter, scores, colour function and ScoreAsync.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Input;
using MIDALIA.Api.Models.Enumerations;
using MIDALIA.Core.ApiHandlers;
using MIDALIA.Core.Classes;
using MIDALIA.Core.Controls;
using MIDALIA.Core.Enumerations;
using MIDALIA.Core.Helpers;
using MIDALIA.Core.Interfaces;
using MIDALIA.Core.Models;
using MIDALIA.Core.Models.Assessments;
using MIDALIA.Core.Models.Audits;
using MIDALIA.Core.ViewModels.Base;
using Xamarin.Forms;

namespace MIDALIA.Core.ViewModels.Assessments
{
    /// <summary>
    /// Assessing: the items of one skill instruction of the assessment at a time, as tiles or
    /// rows, with the previous and next skill instruction; an item's score is picked from the
    /// score popup and stored on the server. Init takes the assessment's id; without it, the
    /// area's first ongoing assessment shows.
    /// </summary>
    public class AssessmentInstructionItemsViewModel : BaseViewModel
    {
        private readonly ApiClient api;
        private AssessmentsModel assessment;
        /// <summary>
        /// Index into assessment.SkillInstructions of the instruction on screen; only ShowSkill
        /// writes it, and only after a range check.
        /// </summary>
        private int skillIndex;
        private AssessmentSkillInstructionModel currentAssessmentSkillInstruction;
        /// <summary>
        /// The item the score popup was opened for, read when a score is picked; each new
        /// OpenScoreCommand replaces it.
        /// </summary>
        private BasicAssessmentInstructionItemModel scoredItem;
        private bool isScorePopupOpen;
        private bool isDropdownOpen;

        public AssessmentInstructionItemsViewModel(INavigationService navigationService, ApiClient api) : base(navigationService)
        {
            this.api = api;
            ListViewLayoutCommand = new Command(() =>
            {
                // The layout lives in Settings and ListViewLayout and IsListVisible only read it,
                // so both notifications are raised by hand after the switch.
                Settings.ListViewLayout = ListViewLayout == ListViewLayout.Grid ? ListViewLayout.Linear : ListViewLayout.Grid;
                OnPropertyChanged(nameof(ListViewLayout));
                OnPropertyChanged(nameof(IsListVisible));
            });
            // ShowSkill ignores indexes out of range, so previous on the first instruction and
            // next on the last do nothing.
            PreviousCommand = new Command(() => ShowSkill(skillIndex - 1));
            NextCommand = new Command(() => ShowSkill(skillIndex + 1));
            SignCommand = new Command(async () => await NavigationService.NavigateToAsync<AssessmentSignViewModel>(assessment.Id));
            CloseDropdownCommand = new Command(() => IsDropdownOpen = false);
            OpenScoreCommand = new Command<BasicAssessmentInstructionItemModel>(item =>
            {
                scoredItem = item;
                IsScorePopupOpen = true;
            });
            TaskScoreCommand = new Command<int>(async score => await ScoreAsync(scoredItem, score));
            // Sends a tuple of this view model and the item; AssessmentsSlideViewModel.Init casts
            // the parameter back to exactly this tuple type, so both sides must change together.
            NavigateToCarouselViewCommand = new Command<BasicAssessmentInstructionItemModel>(async item => await NavigationService.NavigateToAsync<AssessmentsSlideViewModel>((this, item)));
        }

        /// <summary>
        /// Every item gets the default status and the status list is empty; ShowSkill replaces the
        /// items whenever the skill instruction changes.
        /// </summary>
        public FilterControl<TaskStatusEnum, BasicAssessmentInstructionItemModel> InstructionsFilter { get; } =
            new FilterControl<TaskStatusEnum, BasicAssessmentInstructionItemModel>(_ => default, i => i.Name, Enumerable.Empty<StatusModel<TaskStatusEnum>>());

        public AssessmentSkillInstructionModel CurrentAssessmentSkillInstruction { get => currentAssessmentSkillInstruction; private set => SetProperty(ref currentAssessmentSkillInstruction, value); }

        public bool HasItems => InstructionsFilter.HasItems;

        public bool IsLeftArrowVisible => skillIndex > 0;

        /// <summary>
        /// With three skill instructions the arrow shows at indexes 0 and 1 and hides at 2; the
        /// null check keeps it hidden before Init has loaded an assessment.
        /// </summary>
        public bool IsRightArrowVisible => assessment != null && skillIndex < assessment.SkillInstructions.Count - 1;

        public ListViewLayout ListViewLayout => Settings.ListViewLayout;

        public bool IsListVisible => ListViewLayout == ListViewLayout.Linear;

        public bool IsDropdownOpen { get => isDropdownOpen; set => SetProperty(ref isDropdownOpen, value); }

        public bool IsScorePopupOpen { get => isScorePopupOpen; set => SetProperty(ref isScorePopupOpen, value); }

        /// <summary>
        /// The scores of the assessment, from its lowest to its highest, on their colours.
        /// </summary>
        public List<ScoreModel> Scores { get; private set; }

        /// <summary>
        /// Each score takes 55 units plus 10 in all; five scores give 5 * 55 + 10 = 285, and no
        /// scores give 10.
        /// </summary>
        public double ScoreWidth => (Scores?.Count ?? 0) * 55 + 10;

        public Func<int, Color> ColorCalculator { get; private set; }

        public ICommand ListViewLayoutCommand { get; }

        public ICommand PreviousCommand { get; }

        public ICommand NextCommand { get; }

        /// <summary>
        /// On the last skill instruction, in the next arrow's place: signs the assessment.
        /// </summary>
        public ICommand SignCommand { get; }

        public ICommand CloseDropdownCommand { get; }

        public ICommand OpenScoreCommand { get; }

        public ICommand TaskScoreCommand { get; }

        public ICommand NavigateToCarouselViewCommand { get; }

        public override async Task Init(object parameter = null)
        {
            try
            {
                // An int parameter fetches that assessment; anything else takes the first of the
                // work area's list, fetched with false where CompletedAssessmentsViewModel passes
                // true for its completed ones, or null when the list is empty.
                assessment = parameter is int id ? await api.GetAssessmentAsync(id) : (await api.GetAssessmentsAsync(Settings.WorkAreaId, false)).FirstOrDefault();
                if (assessment != null)
                {
                    Title = assessment.Name;
                    // Scores and ColorCalculator have private auto setters that raise nothing, so
                    // their notifications follow by hand, with ScoreWidth because it is computed
                    // from Scores.
                    ColorCalculator = ScoreColorCalculator.Create(assessment.MinScore, assessment.MaxScore);
                    Scores = ScoreColorCalculator.Scores(assessment.MinScore, assessment.MaxScore);
                    OnPropertyChanged(nameof(ColorCalculator));
                    OnPropertyChanged(nameof(Scores));
                    OnPropertyChanged(nameof(ScoreWidth));
                    // An assessment without skill instructions fails ShowSkill's range check, so
                    // nothing is shown.
                    ShowSkill(0);
                }
            }
            catch (HttpRequestException)
            {
                // After a connection error the message shows and base.Init below still runs.
                await DisplayMessageAsync("BASE_TEXT_CONNECTION_ERROR");
            }
            await base.Init(parameter);
        }

        /// <summary>
        /// Gives the item the score, on screen and on the server, and closes the score popup.
        /// </summary>
        public async Task ScoreAsync(BasicAssessmentInstructionItemModel item, int score)
        {
            // The popup closes before the server call, so it does not stay open while the request
            // is under way.
            IsScorePopupOpen = false;
            try
            {
                await api.ScoreAssessmentItemAsync(assessment.Id, item.Id, score);
                // The score is set on screen only after the server call succeeds; after an
                // HttpRequestException the item keeps its old score.
                item.Score = score;
            }
            catch (HttpRequestException)
            {
                await DisplayMessageAsync("BASE_TEXT_CONNECTION_ERROR");
            }
        }

        private void ShowSkill(int index)
        {
            // Keeps skillIndex within 0..Count-1; an empty SkillInstructions list rejects every
            // index.
            if (index < 0 || index >= assessment.SkillInstructions.Count)
                return;
            skillIndex = index;
            CurrentAssessmentSkillInstruction = assessment.SkillInstructions[index];
            InstructionsFilter.SetItems(CurrentAssessmentSkillInstruction.InstructionItems);
            // HasItems, IsLeftArrowVisible and IsRightArrowVisible are computed from the filter
            // and skillIndex, so they are raised only after both are updated.
            OnPropertyChanged(nameof(HasItems));
            OnPropertyChanged(nameof(IsLeftArrowVisible));
            OnPropertyChanged(nameof(IsRightArrowVisible));
        }
    }
}
