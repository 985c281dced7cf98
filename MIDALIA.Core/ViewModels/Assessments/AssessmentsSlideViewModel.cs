/*
 * Shows, one card at a time, the same filtered items as the items page, using the
 * AssessmentInstructionItemsViewModel passed to Init. The filter, scores, score width and colour
 * function are all read through that view model, so they are null or 0 until Init runs. Scoring
 * goes through the items page's ScoreAsync, so the new score lands on the same item objects both
 * pages show. SelectedIndex drives the pager text, counted against the filter's item count.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using MIDALIA.Api.Models.Enumerations;
using MIDALIA.Core.Controls;
using MIDALIA.Core.Interfaces;
using MIDALIA.Core.Models.Assessments;
using MIDALIA.Core.Models.Audits;
using MIDALIA.Core.ViewModels.Base;
using MIDALIA.Core.ViewModels.Shared;
using Xamarin.Forms;

namespace MIDALIA.Core.ViewModels.Assessments
{
    /// <summary>
    /// The items of the skill instruction one card at a time, with the pager; the score button
    /// scores the shown item as the items page does. Init takes (the items page's view model, the
    /// item to start at).
    /// </summary>
    public class AssessmentsSlideViewModel : BaseViewModel
    {
        /// <summary>
        /// The items page's view model, set in Init; each forwarding property below checks it for
        /// null.
        /// </summary>
        private AssessmentInstructionItemsViewModel items;
        private BasicAssessmentInstructionItemModel selectedInstruction;
        private int selectedIndex;
        private bool isScorePopupOpen;

        public AssessmentsSlideViewModel(INavigationService navigationService) : base(navigationService)
        {
            OpenScoreCommand = new Command(() => IsScorePopupOpen = true);
            TaskScoreCommand = new Command<int>(async score =>
            {
                // ScoreAsync closes the items page's popup, not this one, so this page closes its
                // own first.
                IsScorePopupOpen = false;
                await items.ScoreAsync(SelectedInstruction, score);
            });
            // The detail page gets the filtered list and the tapped item as one tuple.
            DetailCommand = new Command<BasicAssessmentInstructionItemModel>(async item => await NavigationService.NavigateToAsync<ItemsDetailViewModel>((InstructionsFilter.FilteredList, item)));
            // The Uri constructor needs Attachment to hold an absolute URI text.
            AttachmentsCommand = new Command(() => Device.OpenUri(new Uri(SelectedInstruction.Attachment)));
        }

        public FilterControl<TaskStatusEnum, BasicAssessmentInstructionItemModel> InstructionsFilter => items?.InstructionsFilter;

        public List<ScoreModel> Scores => items?.Scores;

        public double ScoreWidth => items?.ScoreWidth ?? 0;

        public Func<int, Color> ColorCalculator => items?.ColorCalculator;

        public BasicAssessmentInstructionItemModel SelectedInstruction { get => selectedInstruction; set => SetProperty(ref selectedInstruction, value); }

        public int SelectedIndex
        {
            get => selectedIndex;
            set
            {
                SetProperty(ref selectedIndex, value);
                // Pager is computed from SelectedIndex, so it is raised on every change.
                OnPropertyChanged(nameof(Pager));
            }
        }

        /// <summary>
        /// Index 2 with 7 items gives "3/7"; before Init the count is missing and the text reads
        /// "1/".
        /// </summary>
        public string Pager => $"{SelectedIndex + 1}/{InstructionsFilter?.ItemsCount}";

        public bool IsScorePopupOpen { get => isScorePopupOpen; set => SetProperty(ref isScorePopupOpen, value); }

        public ICommand OpenScoreCommand { get; }

        public ICommand TaskScoreCommand { get; }

        public ICommand DetailCommand { get; }

        public ICommand AttachmentsCommand { get; }

        public override Task Init(object parameter = null)
        {
            // The cast must match the tuple that NavigateToCarouselViewCommand sends.
            var (itemsViewModel, item) = ((AssessmentInstructionItemsViewModel, BasicAssessmentInstructionItemModel))parameter;
            items = itemsViewModel;
            // InstructionsFilter now reads from the new view model, so bindings on it are
            // refreshed before the index is looked up.
            OnPropertyChanged(nameof(InstructionsFilter));
            // IndexOf gives -1 when the item is not in the filtered list, and the pager then reads
            // "0/n".
            SelectedIndex = InstructionsFilter.FilteredList.ToList().IndexOf(item);
            SelectedInstruction = item;
            return base.Init(parameter);
        }
    }
}
