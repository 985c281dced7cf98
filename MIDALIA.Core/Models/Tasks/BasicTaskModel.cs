/*
 * Holds one task for the task pages and lets bound views follow its edits. Setters that a page
 * changes raise PropertyChanged for themselves and for every read-only property derived from them,
 * so a bound label refreshes together with its source. Derived texts such as DueDateString,
 * OverDueString and the Has flags are computed on each read and keep no state of their own. The
 * property tiles come from Properties and are built lazily by MakePropertyList. Steps and
 * PropertyList start out null, and their Has flags read false until they are set.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using MIDALIA.Api.Models.Enumerations;
using MIDALIA.Api.Models.Tasks;
using MIDALIA.Core.ApiHandlers;
using MIDALIA.Core.Extensions;
using MIDALIA.Core.Interfaces.Tasks;
using MIDALIA.Core.Models.Comments;
using MIDALIA.Core.Models.Steps;
using MIDALIA.Core.Models.Tasks.Properties;

namespace MIDALIA.Core.Models.Tasks
{
    /// <summary>
    /// A task of the area as the task pages show it; FilterStatus is the status it was given.
    /// </summary>
    public class BasicTaskModel : ITaskTemplateModel, INotifyPropertyChanged
    {
        private string name;
        private TaskStatusEnum filterStatus;
        private bool isSelected;
        private CommentModel comment;
        private List<StepModel> steps;
        private List<BaseTaskPropertyEditViewModel> propertyList;
        private string pictureProof;
        private string description;
        private string picture;

        /// <summary>
        /// Id identifies this task, while TemplateId identifies the template it was made from; a
        /// template model sets both to the same value.
        /// </summary>
        public int Id { get; set; }

        public int TemplateId { get; set; }

        public string Name
        {
            get => name;
            set { name = value; OnPropertyChanged(); }
        }

        public string Description
        {
            get => description;
            set { description = value; OnPropertyChanged(); }
        }

        public string AreaPath { get; set; }

        public string Picture
        {
            get => picture;
            // DisplayPicture is computed from Picture, so it is notified here as well, or views
            // bound to it would keep the old picture.
            set { picture = value; OnPropertyChanged(); OnPropertyChanged(nameof(DisplayPicture)); }
        }

        public string DisplayPicture => Picture;

        /// <summary>
        /// Plain auto-properties like this one raise no PropertyChanged, so a change made after
        /// binding is not shown until the view binds again.
        /// </summary>
        public string Video { get; set; }

        public bool HasVideo => !string.IsNullOrEmpty(Video);

        public DateTime DueAt { get; set; }

        /// <summary>
        /// The format is fixed and does not follow the device culture, so a due time of 14:05
        /// always shows as day-month-year followed by "14:05".
        /// </summary>
        public string DueDateString => DueAt.ToString("dd-MM-yyyy HH:mm");

        /// <summary>
        /// "Overdue" for a task still to do after its due time.
        /// </summary>
        public string OverDueString => FilterStatus == TaskStatusEnum.Todo && DueAt < DateTime.Now ? "TASKS_SCREEN_SHIFT_OVERDUE_TEXT".GetValueFromDictionary() : null;

        public DateTime? MarkedAt { get; set; }

        public bool IsTaskMarked => MarkedAt.HasValue;

        public string TaskMarkedString => MarkedAt?.ToString("dd-MM-yyyy HH:mm");

        public CommentModel Comment
        {
            get => comment;
            // CommentString and HasComment both derive from Comment, so all three are raised; a
            // null comment makes CommentString null and HasComment false.
            set { comment = value; OnPropertyChanged(); OnPropertyChanged(nameof(CommentString)); OnPropertyChanged(nameof(HasComment)); }
        }

        public string CommentString => Comment?.CommentText;

        public bool HasComment => !string.IsNullOrEmpty(CommentString);

        public int ActionBubbleCount { get; set; }

        public int? Score { get; set; }

        public string SkipReason { get; set; }

        public string PictureProof
        {
            get => pictureProof;
            // HasPictureProof is raised alongside, because it is true only for a non-empty
            // PictureProof.
            set { pictureProof = value; OnPropertyChanged(); OnPropertyChanged(nameof(HasPictureProof)); }
        }

        public bool HasPictureProof => !string.IsNullOrEmpty(PictureProof);

        public TaskStatusEnum FilterStatus
        {
            get => filterStatus;
            set { filterStatus = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// The steps of the task's template, once the slide has loaded them.
        /// </summary>
        public List<StepModel> Steps
        {
            get => steps;
            // HasSteps is raised with Steps. A null list gives null?.Count, and null > 0 is false,
            // so HasSteps reads false until the steps are loaded.
            set { steps = value; OnPropertyChanged(); OnPropertyChanged(nameof(HasSteps)); }
        }

        public bool HasSteps => Steps?.Count > 0;

        /// <summary>
        /// These are the raw properties from the API. MakePropertyList wraps each one in its own
        /// tile, in list order.
        /// </summary>
        public List<TaskProperty> Properties { get; set; } = new List<TaskProperty>();

        /// <summary>
        /// The property tiles, once a page has made them.
        /// </summary>
        public List<BaseTaskPropertyEditViewModel> PropertyList
        {
            get => propertyList;
            // HasFeatures derives from PropertyList and follows the same null rule as HasSteps.
            set { propertyList = value; OnPropertyChanged(); OnPropertyChanged(nameof(HasFeatures)); }
        }

        public bool HasFeatures => PropertyList?.Count > 0;

        /// <summary>
        /// Makes the property tiles the first time a page shows the task; close closes that page's
        /// property popup.
        /// </summary>
        public void MakePropertyList(ApiClient api, Action close) =>
            PropertyList ??= Properties.Select(p => new BaseTaskPropertyEditViewModel(api, Id, new TaskPropertyModel(p), close)).ToList();

        /// <summary>
        /// True for the task that the slide shows.
        /// </summary>
        public bool IsSelected
        {
            get => isSelected;
            set { isSelected = value; OnPropertyChanged(); }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName supplies the calling property's name. Derived properties are raised by
        /// passing their name explicitly.
        /// </summary>
        private void OnPropertyChanged([CallerMemberName] string name = null) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
    }
}
