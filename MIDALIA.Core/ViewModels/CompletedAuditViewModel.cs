using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using MIDALIA.Core.ApiHandlers;
using MIDALIA.Core.Interfaces;
using MIDALIA.Core.Models.Audits;
using MIDALIA.Core.Models.Checklists;
using MIDALIA.Core.Models.Tasks;
using MIDALIA.Core.ViewModels.Base;
using MIDALIA.Core.ViewModels.Shared;
using Xamarin.Forms;

namespace MIDALIA.Core.ViewModels
{
    /// <summary>
    /// The signed audits of the work area; the selected one shows its items with their answers,
    /// open fields, total score and signatures, and gives its PDF.
    /// </summary>
    public class CompletedAuditViewModel : BaseViewModel
    {
        private readonly ApiClient api;
        private List<CompletedAuditModel> completedAudits;
        private CompletedAuditModel selectedAudit;
        private OpenFieldsModel openFields;
        private bool isLoadingPdf;

        public CompletedAuditViewModel(INavigationService navigationService, ApiClient api) : base(navigationService)
        {
            this.api = api;
            RefreshCommand = new Command(async () => await LoadAsync(SelectedAudit?.Id));
            AuditSelectedCommand = new Command<object>(args => SelectedAudit = ItemOf(args) as CompletedAuditModel ?? SelectedAudit);
            LoadMoreCommand = new Command(() => { }, () => false);
            GeneratePdfCommand = new Command(async () => await GeneratePdfAsync());
            NavigateToDetailsCommand = new Command<object>(async args =>
            {
                if (ItemOf(args) is TasksTaskModel item)
                    await NavigationService.NavigateToAsync<ItemsDetailViewModel>((SelectedAudit.Items.Cast<IDetailItem>(), (IDetailItem)item));
            });
            NavigateToPictureProofDetailsCommand = new Command<TasksTaskModel>(async item => await NavigationService.NavigateToAsync<ItemsDetailViewModel>(item));
            NavigateToActionsCommand = new Command(async () => await NavigationService.NavigateToAsync<ActionViewModel>());
        }

        public List<CompletedAuditModel> CompletedAudits { get => completedAudits; private set => SetProperty(ref completedAudits, value); }

        public CompletedAuditModel SelectedAudit
        {
            get => selectedAudit;
            set
            {
                SetProperty(ref selectedAudit, value);
                OpenFields = value == null ? null : new OpenFieldsModel(value.Audit.OpenFields) { TasksDone = true };
                OnPropertyChanged(nameof(SelectedAuditTasks));
                OnPropertyChanged(nameof(SelectedAuditTotalScore));
                OnPropertyChanged(nameof(HasItem));
                OnPropertyChanged(nameof(ContainsTags));
            }
        }

        public IEnumerable<TasksTaskModel> SelectedAuditTasks => SelectedAudit?.Items;

        public int SelectedAuditTotalScore => SelectedAudit?.Audit.TotalScore ?? 0;

        public OpenFieldsModel OpenFields { get => openFields; private set => SetProperty(ref openFields, value); }

        public bool HasItem => SelectedAudit != null;

        public bool ContainsTags => SelectedAudit?.Tags.Any() == true;

        /// <summary>
        /// The server gives all of the area's signed audits at once: there is no more to load.
        /// </summary>
        public bool CanLoadMore => false;

        public bool LoadMoreIsBusy => false;

        public bool IsLoadingPdf { get => isLoadingPdf; private set => SetProperty(ref isLoadingPdf, value); }

        public ICommand RefreshCommand { get; }

        public ICommand AuditSelectedCommand { get; }

        public ICommand LoadMoreCommand { get; }

        public ICommand GeneratePdfCommand { get; }

        /// <summary>
        /// A tap on an item shows its detail, with the audit's other items a swipe away.
        /// </summary>
        public ICommand NavigateToDetailsCommand { get; }

        /// <summary>
        /// The item's status button shows its picture proof.
        /// </summary>
        public ICommand NavigateToPictureProofDetailsCommand { get; }

        /// <summary>
        /// An item's actions button opens the area's actions.
        /// </summary>
        public ICommand NavigateToActionsCommand { get; }

        /// <param name="parameter">the id of the audit to select, or null for the latest</param>
        public override async Task Init(object parameter = null)
        {
            await LoadAsync(parameter as int?);
            await base.Init(parameter);
        }

        /// <summary>
        /// A list's tap passes its event, whose ItemData is the item.
        /// </summary>
        protected static object ItemOf(object args) => args?.GetType().GetProperty("ItemData")?.GetValue(args) ?? args;

        private async Task LoadAsync(int? selectedId)
        {
            await LoadFromServerAsync(async () =>
            {
                CompletedAudits = (await api.GetCompletedChecklistsAsync("audits")).Select(a => new CompletedAuditModel(a)).ToList();
                SelectedAudit = CompletedAudits.FirstOrDefault(a => a.Id == selectedId) ?? CompletedAudits.FirstOrDefault();
            });
        }

        private async Task GeneratePdfAsync()
        {
            if (SelectedAudit == null || IsLoadingPdf)
                return;
            IsLoadingPdf = true;
            try
            {
                await NavigationService.NavigateToAsync<ChecklistPdfViewModel>(("audits", SelectedAudit.Id));
            }
            finally
            {
                IsLoadingPdf = false;
            }
        }
    }
}
