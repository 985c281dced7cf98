/*
 * Init loads the task's template, the shifts and the template's steps one after another, copies
 * them into bindable fields, and builds four recurrence editors that share a single dates model
 * and are all seeded from the same stored rule. The chosen recurrence type decides which editor
 * BuildRecurrency reads from, so values left in the other editors are not saved. Steps stay
 * numbered from 1 as they are added and deleted. Photos taken on the device remain local
 * MediaItems until SaveAsync uploads them, stores the template and then the steps, and copies
 * name, description and picture onto the task instance given to Init before navigating back.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Input;
using MIDALIA.Api.Models.Enumerations;
using MIDALIA.Api.Models.Instructions;
using MIDALIA.Api.Models.Tasks;
using MIDALIA.Core.ApiHandlers;
using MIDALIA.Core.Classes;
using MIDALIA.Core.Interfaces;
using MIDALIA.Core.Models;
using MIDALIA.Core.Models.Tasks;
using MIDALIA.Core.ViewModels.Base;
using Xamarin.Forms;

namespace MIDALIA.Core.ViewModels.Tasks.Editing
{
    /// <summary>
    /// Edits the template of a task: its name, description, picture and planned minutes, how it
    /// recurs, and its instruction steps. Init takes the task (BasicTaskModel); save stores it all
    /// and goes back.
    /// </summary>
    public class EditTaskViewModel : BaseViewModel
    {
        private readonly ApiClient api;
        /// <summary>
        /// Null until Init has loaded it; SaveAsync does nothing while it is null.
        /// </summary>
        private TaskTemplate template;
        /// <summary>
        /// The instance passed to Init, updated in place after a successful save so that holders of
        /// the same object see the new name, description and picture.
        /// </summary>
        private BasicTaskModel task;
        private string name;
        private string description;
        private MediaItem picture;
        /// <summary>
        /// The server path of the template picture, which Picture shows as a full URL; it changes
        /// only when a local photo is uploaded in SaveAsync.
        /// </summary>
        private string picturePath;
        private int? plannedTime;
        private bool editingEnabled;
        private RecurrencyTypeEnum recurrencyType;
        private RecurrencyDatesViewModel dates;
        private NoRecurrencyEditorViewModel noRecurrency;
        private WeekRecurrencyEditorViewModel weekRecurrency;
        private MonthRecurrencyEditorViewModel monthRecurrency;
        private ShiftsRecurrencyEditorViewModel shiftsRecurrency;

        public EditTaskViewModel(INavigationService navigationService, ApiClient api) : base(navigationService)
        {
            this.api = api;
            EnableEditingCommand = new Command(() => EditingEnabled = true);
            // When the camera returns no file, the current picture is kept.
            ChangePictureCommand = new Command(async () => Picture = await TakePhotoAsync() ?? Picture);
            // A new step is numbered one past the count, so with two steps it becomes step 3.
            AddStepCommand = new Command(() => Steps.Add(new EditStepViewModel { Index = Steps.Count + 1 }));
            DeleteStepCommand = new Command<EditStepViewModel>(DeleteStep);
            AddMediaToStepCommand = new Command<EditStepViewModel>(async step => step.MediaItem = await TakePhotoAsync() ?? step.MediaItem);
            SaveCommand = new Command(async () => await SaveAsync());
        }

        public string Name { get => name; set => SetProperty(ref name, value); }

        public string Description { get => description; set => SetProperty(ref description, value); }

        public MediaItem Picture { get => picture; set => SetProperty(ref picture, value); }

        public int? PlannedTime { get => plannedTime; set => SetProperty(ref plannedTime, value); }

        /// <summary>
        /// The fields take changes only after the change button was pressed.
        /// </summary>
        public bool EditingEnabled { get => editingEnabled; set => SetProperty(ref editingEnabled, value); }

        /// <summary>
        /// All values of the enum, ordered by their numeric value, as the choices of the recurrence
        /// picker.
        /// </summary>
        public IEnumerable<RecurrencyTypeEnum> RecurrencyTypes => Enum.GetValues(typeof(RecurrencyTypeEnum)).Cast<RecurrencyTypeEnum>();

        public RecurrencyTypeEnum RecurrencyType
        {
            get => recurrencyType;
            set
            {
                // The four Is flags are computed from this value, so each needs its own notice for
                // the view to switch to the matching editor.
                SetProperty(ref recurrencyType, value);
                OnPropertyChanged(nameof(IsNoRecurrency));
                OnPropertyChanged(nameof(IsWeek));
                OnPropertyChanged(nameof(IsMonth));
                OnPropertyChanged(nameof(IsShifts));
            }
        }

        public bool IsNoRecurrency => RecurrencyType == RecurrencyTypeEnum.NoRecurrency;

        public bool IsWeek => RecurrencyType == RecurrencyTypeEnum.Week;

        public bool IsMonth => RecurrencyType == RecurrencyTypeEnum.Month;

        public bool IsShifts => RecurrencyType == RecurrencyTypeEnum.Shifts;

        public RecurrencyDatesViewModel Dates { get => dates; private set => SetProperty(ref dates, value); }

        public NoRecurrencyEditorViewModel NoRecurrency { get => noRecurrency; private set => SetProperty(ref noRecurrency, value); }

        public WeekRecurrencyEditorViewModel WeekRecurrency { get => weekRecurrency; private set => SetProperty(ref weekRecurrency, value); }

        public MonthRecurrencyEditorViewModel MonthRecurrency { get => monthRecurrency; private set => SetProperty(ref monthRecurrency, value); }

        public ShiftsRecurrencyEditorViewModel ShiftsRecurrency { get => shiftsRecurrency; private set => SetProperty(ref shiftsRecurrency, value); }

        public ObservableCollection<EditStepViewModel> Steps { get; } = new ObservableCollection<EditStepViewModel>();

        public ICommand EnableEditingCommand { get; }

        public ICommand ChangePictureCommand { get; }

        public ICommand AddStepCommand { get; }

        public ICommand DeleteStepCommand { get; }

        public ICommand AddMediaToStepCommand { get; }

        public ICommand SaveCommand { get; }

        public override async Task Init(object parameter = null)
        {
            // The parameter must be a BasicTaskModel; any other type makes this cast throw.
            task = (BasicTaskModel)parameter;
            Title = task.Name;
            try
            {
                // If one of these requests throws HttpRequestException, the values set before it
                // remain, the later ones stay unset, the message shows and base.Init still runs.
                template = await api.GetTaskTemplateAsync(task.TemplateId);
                var shifts = await api.GetShiftsAsync();
                Name = template.Name;
                Description = template.Description;
                picturePath = template.Picture;
                Picture = Media(picturePath);
                PlannedTime = template.PlannedTime;
                var recurrency = template.Recurrency;
                // The dates model is created and loaded before the editors because each editor
                // takes it in its constructor, so all four share one instance and the dates carry
                // over when the type changes.
                Dates = new RecurrencyDatesViewModel();
                Dates.Load(recurrency);
                // Every editor receives the same rule; each takes the stored values only when the
                // rule's type is its own and uses defaults otherwise.
                NoRecurrency = new NoRecurrencyEditorViewModel(Dates, recurrency, shifts);
                WeekRecurrency = new WeekRecurrencyEditorViewModel(Dates, recurrency);
                MonthRecurrency = new MonthRecurrencyEditorViewModel(Dates, recurrency);
                ShiftsRecurrency = new ShiftsRecurrencyEditorViewModel(Dates, recurrency, shifts);
                // Set after the editors exist, so a view that switches on IsWeek and the other
                // flags finds its editor already in place.
                RecurrencyType = recurrency.Type;
                // The steps are added sorted by their stored Index and keep that number, so gaps
                // in the stored numbering remain until a deletion renumbers the list.
                foreach (var step in (await api.GetStepsAsync(template.Id)).OrderBy(s => s.Index))
                    Steps.Add(new EditStepViewModel { Index = step.Index, Description = step.Description, Picture = step.Picture, Video = step.Video, MediaItem = Media(step.Picture) });
            }
            catch (HttpRequestException)
            {
                await DisplayMessageAsync("BASE_TEXT_CONNECTION_ERROR");
            }
            await base.Init(parameter);
        }

        /// <summary>
        /// The rule the chosen editor and the dates make; "once" has no dates from and to.
        /// </summary>
        public TaskRecurrency BuildRecurrency()
        {
            // For a one-off rule the dates are not written and keep the values the new
            // TaskRecurrency has.
            var recurrency = new TaskRecurrency { Type = RecurrencyType };
            if (RecurrencyType != RecurrencyTypeEnum.NoRecurrency)
                Dates.Apply(recurrency);
            // Any type not listed here falls back to the one-off editor.
            RecurrencyEditorViewModel editor = RecurrencyType switch
            {
                RecurrencyTypeEnum.Week => WeekRecurrency,
                RecurrencyTypeEnum.Month => MonthRecurrency,
                RecurrencyTypeEnum.Shifts => ShiftsRecurrency,
                _ => NoRecurrency
            };
            editor.Apply(recurrency);
            return recurrency;
        }

        /// <summary>
        /// The remaining steps are renumbered from 1, so deleting step 2 of 4 leaves steps 1, 2 and
        /// 3; the renumbering also runs when the step was not in the list.
        /// </summary>
        private void DeleteStep(EditStepViewModel step)
        {
            Steps.Remove(step);
            for (var i = 0; i < Steps.Count; i++)
                Steps[i].Index = i + 1;
        }

        private static async Task<MediaItem> TakePhotoAsync()
        {
            var file = await DependencyService.Get<IPhotoCamera>().TakePhotoAsync();
            // The local file path is kept as PictureUrl with IsLocalFile set, which SaveAsync
            // checks to decide what to upload.
            return file == null ? null : new MediaItem { PictureUrl = file, IsLocalFile = true };
        }

        /// <summary>
        /// The stored path is resolved against the server URL by relative URI rules, so a path that
        /// begins with a slash replaces the server URL's own path.
        /// </summary>
        private static MediaItem Media(string path) =>
            path == null ? null : new MediaItem { PictureUrl = new Uri(new Uri(Settings.ServerUrl), path).AbsoluteUri };

        /// <summary>
        /// Sends the new photos, then stores the template and its steps; the task shows the new
        /// name, description and picture.
        /// </summary>
        private async Task SaveAsync()
        {
            // IsBusy stops a second tap from starting another save while one is running.
            if (template == null || IsBusy)
                return;
            IsBusy = true;
            try
            {
                // Only a new local photo is uploaded; otherwise the template keeps the picture
                // path it was loaded with.
                if (Picture?.IsLocalFile == true)
                    picturePath = await api.UploadMediaAsync(Picture.PictureUrl);
                foreach (var step in Steps.Where(s => s.MediaItem?.IsLocalFile == true))
                {
                    // The step now holds the server path and loses its video, so a new photo
                    // replaces any video the step had.
                    step.Picture = await api.UploadMediaAsync(step.MediaItem.PictureUrl);
                    step.Video = null;
                }
                template.Name = Name;
                template.Description = Description;
                template.Picture = picturePath;
                template.PlannedTime = PlannedTime;
                template.Recurrency = BuildRecurrency();
                // The saved template replaces the loaded one, and its Id is the one the steps are
                // stored under.
                template = await api.SaveTaskTemplateAsync(template);
                // The steps are sent in list order without their Index values.
                await api.SaveStepsAsync(template.Id, Steps.Select(s => new Step { Description = s.Description, Picture = s.Picture, Video = s.Video }));
                // The task is updated only after both the template and the steps have been saved.
                task.Name = Name;
                task.Description = Description;
                task.Picture = picturePath;
                await NavigationService.PopAsync();
            }
            catch (HttpRequestException)
            {
                await DisplayMessageAsync("BASE_TEXT_CONNECTION_ERROR");
            }
            finally
            {
                IsBusy = false;
            }
        }
    }
}
