/*
 * Wraps one checklist or audit item for its tiles. The constructor copies the item once, and after
 * that only FilterStatus and Score notify bindings, because those are the two values a tile
 * changes when the item is answered or scored. Identity, texts and picture are get-only, and a new
 * comment is shown only after a rebind.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using MIDALIA.Api.Models.Checklists;
using MIDALIA.Api.Models.Enumerations;
using MIDALIA.Core.Interfaces;
using MIDALIA.Core.Interfaces.Tasks;
using MIDALIA.Core.Models.Comments;

namespace MIDALIA.Core.Models.Tasks
{
    /// <summary>
    /// An item of a checklist or audit as its tiles show it: FilterStatus is its answer (Todo
    /// while open), Score the score given where the audit scores, Comment the comment on it.
    /// </summary>
    public class BasicTaskTemplateModel : ITaskTemplateModel, IDetailItem, INotifyPropertyChanged
    {
        private TaskStatusEnum filterStatus;
        private int? score;

        public BasicTaskTemplateModel(ChecklistItem item)
        {
            Id = item.Id;
            Name = item.Name;
            Description = item.Description;
            Picture = item.Picture;
            // The backing fields are set directly, so construction raises no PropertyChanged.
            filterStatus = item.Status;
            score = item.Score;
            // The API comment is turned into a CommentModel through CommentModel.From, and
            // CommentString then reads that model's text.
            Comment = CommentModel.From(item.Comment);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public int Id { get; }

        public string Name { get; }

        public string Description { get; }

        public string Picture { get; }

        public string DisplayPicture => Picture;

        /// <summary>
        /// A checklist item never has a video here, so its detail view shows only the picture.
        /// </summary>
        public bool HasVideo => false;

        public int ActionBubbleCount { get; set; }

        /// <summary>
        /// Comment can be set, but unlike BasicTaskModel it raises no PropertyChanged, not even for
        /// CommentString.
        /// </summary>
        public CommentModel Comment { get; set; }

        public string CommentString => Comment?.CommentText;

        public TaskStatusEnum FilterStatus
        {
            get => filterStatus;
            set { filterStatus = value; OnPropertyChanged(); }
        }

        public int? Score
        {
            get => score;
            set { score = value; OnPropertyChanged(); }
        }

        private void OnPropertyChanged([CallerMemberName] string name = null) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
    }
}
