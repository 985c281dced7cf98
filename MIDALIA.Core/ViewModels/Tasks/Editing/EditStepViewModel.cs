using MIDALIA.Core.Classes;
using MIDALIA.Core.Models;
using MIDALIA.Core.ViewModels.Base;

namespace MIDALIA.Core.ViewModels.Tasks.Editing
{
    /// <summary>
    /// A step of the instructions being edited: its number, text and picture (MediaItem, null when
    /// it has none; Picture is where the server keeps it).
    /// </summary>
    public class EditStepViewModel : BindableBase
    {
        private int index;
        private string description;
        private MediaItem mediaItem;

        public int Index { get => index; set => SetProperty(ref index, value); }

        public string Description { get => description; set => SetProperty(ref description, value); }

        public MediaItem MediaItem { get => mediaItem; set => SetProperty(ref mediaItem, value); }

        public string Picture { get; set; }

        public string Video { get; set; }
    }
}
