/*
 * Lists the completed assessments of one work area, picked in a dropdown, and shows the selected
 * one in detail. Init fills the dropdown, selects the area matching Settings.WorkAreaId, loads
 * that area's completed assessments (GetAssessmentsAsync with true) and then selects the one whose
 * id was passed. Picking another area closes the dropdown, clears the selection and reloads. The
 * SelectedAssessment setter raises the flags computed from it and rechecks whether the PDF command
 * can run, so every change of selection must go through it.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Input;
using Autofac;
using MIDALIA.Core.ApiHandlers;
using MIDALIA.Core.Classes;
using MIDALIA.Core.Controls;
using MIDALIA.Core.Interfaces;
using MIDALIA.Core.Models.Areas;
using MIDALIA.Core.Models.Assessments;
using MIDALIA.Core.ViewModels.Base;
using Xamarin.Forms;
using ItemTappedEventArgs = Syncfusion.XForms.TreeView.ItemTappedEventArgs;

namespace MIDALIA.Core.ViewModels.Assessments
{
    /// <summary>
    /// The completed assessments of an area, picked from the work-area dropdown; the selected one
    /// shows its skill instructions with their items' scores, its tags, average score and
    /// signatures. Init may take the id of the assessment to select.
    /// </summary>
    public class CompletedAssessmentsViewModel : BaseViewModel
    {
        private readonly ApiClient api;
        private List<AssessmentsModel> completedAssessments;
        private AssessmentsModel selectedAssessment;
        private bool isDropdownOpen;

        /// <summary>
        /// Lets the view model be built without arguments by resolving both services from
        /// App.Container.
        /// </summary>
        public CompletedAssessmentsViewModel() : this(App.Container.Resolve<INavigationService>(), App.Container.Resolve<ApiClient>())
        {
        }

        public CompletedAssessmentsViewModel(INavigationService navigationService, ApiClient api) : base(navigationService)
        {
            this.api = api;
            RefreshCommand = new Command(async () => await RefreshAsync());
            SelectAssessmentCommand = new Command<AssessmentsModel>(assessment => SelectedAssessment = assessment);
            ToggleDropdownCommand = new Command(() => IsDropdownOpen = !IsDropdownOpen);
            // The second lambda is the command's can-execute test; the SelectedAssessment setter
            // calls ChangeCanExecute so the PDF button follows the selection.
            GeneratePdfCommand = new Command(async () => await NavigationService.NavigateToAsync<ChecklistPdfViewModel>(("assessments", SelectedAssessment.Id)), () => SelectedAssessment != null);
            DropdownTapCommand = new Command<ItemTappedEventArgs>(async e =>
            {
                IsDropdownOpen = false;
                // The tapped node's content must be a BasicWorkAreaModel, as the dropdown items
                // built in Init are.
                WorkAreaFilterControl.SelectedWorkArea = (BasicWorkAreaModel)e.Node.Content;
                // The selection is cleared before the reload so an assessment of the old area does
                // not stay shown.
                SelectedAssessment = null;
                await RefreshAsync();
            });
        }

        public WorkAreaFilterControl WorkAreaFilterControl { get; } = new WorkAreaFilterControl();

        public List<AssessmentsModel> CompletedAssessments
        {
            get => completedAssessments;
            set
            {
                SetProperty(ref completedAssessments, value);
                // HasItems is computed from the list, so it is raised after each assignment,
                // including a null one.
                OnPropertyChanged(nameof(HasItems));
            }
        }

        /// <summary>
        /// The comparison with true turns a null list into false.
        /// </summary>
        public bool HasItems => CompletedAssessments?.Any() == true;

        public AssessmentsModel SelectedAssessment
        {
            get => selectedAssessment;
            set
            {
                SetProperty(ref selectedAssessment, value);
                OnPropertyChanged(nameof(ContainsTags));
                OnPropertyChanged(nameof(HasSignatures));
                ((Command)GeneratePdfCommand).ChangeCanExecute();
            }
        }

        /// <summary>
        /// Null assessments and null tag lists both give false.
        /// </summary>
        public bool ContainsTags => SelectedAssessment?.Tags?.Any() == true;

        public bool HasSignatures => SelectedAssessment?.Signatures?.Any() == true;

        public bool IsDropdownOpen { get => isDropdownOpen; set => SetProperty(ref isDropdownOpen, value); }

        public ICommand RefreshCommand { get; }

        public ICommand SelectAssessmentCommand { get; }

        public ICommand ToggleDropdownCommand { get; }

        public ICommand DropdownTapCommand { get; }

        /// <summary>
        /// Shows the selected assessment as a PDF.
        /// </summary>
        public ICommand GeneratePdfCommand { get; }

        public override async Task Init(object parameter = null)
        {
            IsBusy = true;
            try
            {
                // Only id, name and picture of each work area are kept for the dropdown.
                WorkAreaFilterControl.DropdownItems = (await api.GetWorkAreasAsync()).Select(a => new BasicWorkAreaModel { Id = a.Id, Name = a.Name, Picture = a.Picture }).ToList();
                // Null when no area matches the stored id; RefreshAsync then returns without
                // loading anything.
                WorkAreaFilterControl.SelectedWorkArea = WorkAreaFilterControl.DropdownItems.FirstOrDefault(a => a.Id == Settings.WorkAreaId);
                await RefreshAsync();
                // When the parameter is not an int, the predicate is false for every assessment
                // and nothing is selected; a null list also leaves the selection null.
                SelectedAssessment = CompletedAssessments?.FirstOrDefault(a => parameter is int id && a.Id == id);
            }
            catch (HttpRequestException)
            {
                await DisplayMessageAsync("BASE_TEXT_CONNECTION_ERROR");
            }
            finally
            {
                // The finally block clears IsBusy after success and after a connection error
                // alike.
                IsBusy = false;
            }
            await base.Init(parameter);
        }

        /// <summary>
        /// Lets go of the list when the page leaves the screen.
        /// </summary>
        public void CleanResources()
        {
            // Dropping both values also raises HasItems, ContainsTags and HasSignatures and
            // disables the PDF command.
            SelectedAssessment = null;
            CompletedAssessments = null;
        }

        private async Task RefreshAsync()
        {
            // Without a selected area there is nothing to load.
            if (WorkAreaFilterControl.SelectedWorkArea == null)
                return;
            // true asks for the completed assessments, where AssessmentInstructionItemsViewModel
            // asks with false.
            await LoadFromServerAsync(async () => CompletedAssessments = await api.GetAssessmentsAsync(WorkAreaFilterControl.SelectedWorkArea.Id, true));
        }
    }
}
