/*
 * Subclasses supply Kind, which goes with every API call, and SignAsync. Init either reloads a
 * started checklist or starts one from a template id, and Show rebuilds the item wrappers, filter,
 * scores and open fields from the Checklist the server returns. Each answer updates its wrapper,
 * refilters, recomputes TasksDone and the total with AuditScore.Total, then sends the answer; the
 * returned checklist replaces SelectedChecklist, but the wrappers stay as they are. The score and
 * action popups share selectedItem: OpenScoreCommand and ActionCommand set it, and
 * TaskScoreCommand and NavigateToNewCommentCommand read it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Input;
using MIDALIA.Api.Models.Checklists;
using MIDALIA.Api.Models.Enumerations;
using MIDALIA.Api.Models.Tasks;
using MIDALIA.Core.ApiHandlers;
using MIDALIA.Core.Controls;
using MIDALIA.Core.Extensions;
using MIDALIA.Core.Helpers;
using MIDALIA.Core.Interfaces;
using MIDALIA.Core.Models;
using MIDALIA.Core.Models.Audits;
using MIDALIA.Core.Models.Checklists;
using MIDALIA.Core.Models.Tasks;
using MIDALIA.Core.ViewModels.Tasks;
using Xamarin.Forms;

namespace MIDALIA.Core.ViewModels.Base
{
    /// <summary>
    /// Doing a checklist or an audit: its items answered OK, not OK or skipped, or scored from the
    /// score list where it scores; its open fields filled in; the list filtered by status and
    /// searched. The server stores every answer with the total it gives. Once no item is open,
    /// Sign leads to signing (or completes it where no signature is required).
    /// </summary>
    public abstract class BaseChecklistViewModel : BaseViewModel
    {
        private Checklist checklist;
        private OpenFieldsModel openFields;
        /// <summary>
        /// Wrappers over the loaded checklist's items; AnswerAsync changes them in place, and the
        /// filter, TasksDone and the total are all computed from them.
        /// </summary>
        private List<BasicTaskTemplateModel> items = new List<BasicTaskTemplateModel>();
        private bool isActionPopupOpen;
        private bool isScorePopupOpen;
        private Func<int, Color> colorCalculator;
        private List<ScoreModel> scores;
        /// <summary>
        /// The item the score or action popup was opened for, replaced by each opening.
        /// </summary>
        private BasicTaskTemplateModel selectedItem;

        protected BaseChecklistViewModel(INavigationService navigationService, ApiClient api) : base(navigationService)
        {
            Api = api;
            // Items are filtered by FilterStatus, searched by Name, and offered these four
            // statuses with their colour names.
            TaskFilter = new FilterControl<TaskStatusEnum, BasicTaskTemplateModel>(i => i.FilterStatus, i => i.Name, new[]
            {
                new StatusModel<TaskStatusEnum> { Status = TaskStatusEnum.Ok, Color = "GreenColor" },
                new StatusModel<TaskStatusEnum> { Status = TaskStatusEnum.NotOk, Color = "RedColor" },
                new StatusModel<TaskStatusEnum> { Status = TaskStatusEnum.Skipped, Color = "SkippedColor" },
                new StatusModel<TaskStatusEnum> { Status = TaskStatusEnum.Todo, Color = "GreyColor" },
            });
            // Reloads by the current checklist's id, so it needs Init to have loaded one.
            RefreshCommand = new Command(async () => await LoadAsync(() => Api.GetChecklistAsync(Kind, SelectedChecklist.Id)));
            SearchTextChangedCommand = new Command<string>(text => TaskFilter.SearchText = text);
            FilterCommand = new Command<TaskStatusEnum>(TaskFilter.FilterByStatus);
            // OK keeps the item's current score, while not OK and skipped clear it to null.
            TaskOkCommand = new Command<BasicTaskTemplateModel>(async item => await AnswerAsync(item, TaskStatusEnum.Ok, item?.Score));
            TaskNotOkCommand = new Command<BasicTaskTemplateModel>(async item => await AnswerAsync(item, TaskStatusEnum.NotOk, null));
            TaskSkippedCommand = new Command<BasicTaskTemplateModel>(async item => await AnswerAsync(item, TaskStatusEnum.Skipped, null));
            OpenScoreCommand = new Command<BasicTaskTemplateModel>(item =>
            {
                selectedItem = item;
                IsScorePopupOpen = true;
            });
            // A picked score counts as an OK answer with that number.
            TaskScoreCommand = new Command<int>(async number =>
            {
                IsScorePopupOpen = false;
                await AnswerAsync(selectedItem, TaskStatusEnum.Ok, number);
            });
            ActionCommand = new Command<BasicTaskTemplateModel>(item =>
            {
                selectedItem = item;
                IsActionPopupOpen = true;
            });
            NavigateToNewActionCommand = new Command(async () =>
            {
                IsActionPopupOpen = false;
                await NavigationService.NavigateToAsync<ActionNewViewModel>();
            });
            NavigateToNewCommentCommand = new Command(async () =>
            {
                IsActionPopupOpen = false;
                // The comment page gets this view model and the item as one tuple, so it can call
                // SaveCommentAsync.
                await NavigationService.NavigateToAsync<TaskCommentEditViewModel>((this, selectedItem));
            });
            DetailCommand = new Command<OpenFieldItem>(async field => await EditOpenFieldAsync(field));
            SignCommand = new Command(async () =>
            {
                // Signing only starts once no item is left to do; otherwise the tap does nothing.
                if (OpenFields?.TasksDone == true)
                    await SignAsync(SelectedChecklist);
            });
        }

        /// <summary>
        /// "checklists" or "audits".
        /// </summary>
        protected abstract string Kind { get; }

        protected ApiClient Api { get; }

        public Checklist SelectedChecklist { get => checklist; private set => SetProperty(ref checklist, value); }

        public FilterControl<TaskStatusEnum, BasicTaskTemplateModel> TaskFilter { get; }

        public OpenFieldsModel OpenFields { get => openFields; private set => SetProperty(ref openFields, value); }

        public bool IsSignatureRequired => SelectedChecklist?.IsSignatureRequired == true;

        /// <summary>
        /// Before a checklist is loaded, the type reads as Thumbs.
        /// </summary>
        public ScoreTypeEnum ScoreType => SelectedChecklist?.ScoreType ?? ScoreTypeEnum.Thumbs;

        /// <summary>
        /// The scores to pick from, on the colours the score colour rule gives them.
        /// </summary>
        public List<ScoreModel> Scores { get => scores; private set => SetProperty(ref scores, value); }

        public Func<int, Color> ColorCalculator
        {
            get => colorCalculator;
            private set
            {
                SetProperty(ref colorCalculator, value);
                // ScoreColorCalculator only mirrors ColorCalculator, so it is raised with it.
                OnPropertyChanged(nameof(ScoreColorCalculator));
            }
        }

        public Func<int, Color> ScoreColorCalculator => ColorCalculator;

        public bool IsActionPopupOpen { get => isActionPopupOpen; set => SetProperty(ref isActionPopupOpen, value); }

        public bool IsScorePopupOpen { get => isScorePopupOpen; set => SetProperty(ref isScorePopupOpen, value); }

        public ICommand RefreshCommand { get; }

        public ICommand SearchTextChangedCommand { get; }

        public ICommand FilterCommand { get; }

        public ICommand TaskOkCommand { get; }

        public ICommand TaskNotOkCommand { get; }

        public ICommand TaskSkippedCommand { get; }

        public ICommand OpenScoreCommand { get; }

        public ICommand TaskScoreCommand { get; }

        public ICommand ActionCommand { get; }

        public ICommand NavigateToNewActionCommand { get; }

        public ICommand NavigateToNewCommentCommand { get; }

        public ICommand DetailCommand { get; }

        public ICommand SignCommand { get; }

        /// <param name="parameter">a Checklist to go on with, or the id of the template to start one of</param>
        public override async Task Init(object parameter = null)
        {
            // A started Checklist is reloaded by its id; any other parameter must cast to int, the
            // template id to start from.
            if (parameter is Checklist started)
                await LoadAsync(() => Api.GetChecklistAsync(Kind, started.Id));
            else
                await LoadAsync(() => Api.StartChecklistAsync(Kind, (int)parameter));
            await base.Init(parameter);
        }

        /// <summary>
        /// Signs the checklist, whose items are all done.
        /// </summary>
        protected abstract Task SignAsync(Checklist done);

        /// <summary>
        /// Stores the comment with the checklist's item; the server gives it back as stored.
        /// </summary>
        public Task<TaskComment> SaveCommentAsync(BasicTaskTemplateModel item, TaskComment comment) =>
            Api.SaveChecklistCommentAsync(Kind, SelectedChecklist.Id, item.Id, comment);

        private async Task LoadAsync(Func<Task<Checklist>> load)
        {
            await LoadFromServerAsync(async () => Show(await load()));
        }

        private void Show(Checklist loaded)
        {
            SelectedChecklist = loaded;
            OnPropertyChanged(nameof(IsSignatureRequired));
            OnPropertyChanged(nameof(ScoreType));
            // The colour function is always rebuilt, but the score list is filled only for the
            // Score type and is empty otherwise.
            ColorCalculator = Helpers.ScoreColorCalculator.Create(loaded.MinScore, loaded.MaxScore);
            Scores = ScoreType == ScoreTypeEnum.Score
                ? Helpers.ScoreColorCalculator.Scores(loaded.MinScore, loaded.MaxScore)
                : new List<ScoreModel>();
            // Fresh wrappers on each load, so answers given to the old ones are replaced by what
            // the server returned.
            items = loaded.Items.Select(i => new BasicTaskTemplateModel(i)).ToList();
            TaskFilter.SetItems(items);
            // All is true on an empty list, so a checklist without items counts as done right
            // away.
            OpenFields = new OpenFieldsModel(loaded.OpenFields) { TasksDone = items.All(i => i.FilterStatus != TaskStatusEnum.Todo) };
        }

        private async Task AnswerAsync(BasicTaskTemplateModel item, TaskStatusEnum status, int? score)
        {
            // A null item, as from a score picked with no popup item, is ignored.
            if (item == null)
                return;
            // The wrapper is updated before the total is computed, so the total already includes
            // this answer.
            item.FilterStatus = status;
            item.Score = score;
            TaskFilter.SetItems(items);
            // TasksDone is recomputed after each answer; the last open item answered enables
            // signing.
            OpenFields.TasksDone = items.All(i => i.FilterStatus != TaskStatusEnum.Todo);
            // The total is computed from the wrappers' statuses and scores with the score type and
            // the checklist's MaxScore, then sent with the answer.
            var total = AuditScore.Total(ScoreType, SelectedChecklist.MaxScore, items.Select(i => new ChecklistItem { Status = i.FilterStatus, Score = i.Score }));
            try
            {
                // After an HttpRequestException the answer stays on screen while SelectedChecklist
                // keeps its earlier value.
                SelectedChecklist = await Api.SaveAnswerAsync(Kind, SelectedChecklist.Id, new ChecklistAnswer { ItemId = item.Id, Status = status, Score = score, TotalScore = total });
            }
            catch (HttpRequestException)
            {
                await DisplayMessageAsync("BASE_TEXT_CONNECTION_ERROR");
            }
        }

        /// <summary>
        /// Asks for the field's value and stores it.
        /// </summary>
        private async Task EditOpenFieldAsync(OpenFieldItem field)
        {
            // The prompt starts from the field's current value, or an empty text when it has none.
            var value = await Application.Current.MainPage.DisplayPromptAsync(field.Property.DisplayTitleString, null,
                "BASE_TEXT_OK".GetValueFromDictionary(), "BASE_TEXT_CANCEL".GetValueFromDictionary(), initialValue: field.Field.Value ?? string.Empty);
            // The prompt gives null on cancel, which leaves the field unchanged.
            if (value == null)
                return;
            // Both the field and its displayed value change before the server call and keep the
            // new text if the call fails.
            field.Field.Value = value;
            field.Property.PropertyValueDisplay = value;
            try
            {
                // Only the edited field is sent, as a one-element list.
                SelectedChecklist = await Api.SaveOpenFieldsAsync(Kind, SelectedChecklist.Id, new List<OpenField> { field.Field });
            }
            catch (HttpRequestException)
            {
                await DisplayMessageAsync("BASE_TEXT_CONNECTION_ERROR");
            }
        }
    }
}
