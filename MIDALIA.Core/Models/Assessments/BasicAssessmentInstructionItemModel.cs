using System.ComponentModel;
using System.Runtime.CompilerServices;
using MIDALIA.Api.Models.Instructions;
using MIDALIA.Core.Interfaces;

namespace MIDALIA.Core.Models.Assessments
{
    /// <summary>
    /// An item of a skill instruction, as its tile, row, slide and detail show it, with the score
    /// it was given.
    /// </summary>
    public class BasicAssessmentInstructionItemModel : WorkInstructionItem, IDetailItem, INotifyPropertyChanged
    {
        private int? score;

        public int? Score
        {
            get => score;
            set { score = value; OnPropertyChanged(); }
        }

        public string DisplayPicture => Picture;

        public bool HasVideo => !string.IsNullOrEmpty(Video);

        public bool HasAttachments => !string.IsNullOrEmpty(Attachment);

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged([CallerMemberName] string name = null) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
    }
}
