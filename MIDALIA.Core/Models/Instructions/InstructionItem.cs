using MIDALIA.Api.Models.Instructions;
using MIDALIA.Core.Interfaces;

namespace MIDALIA.Core.Models.Instructions
{
    /// <summary>
    /// An item of a work instruction, as its tile, its slide and its detail show it.
    /// </summary>
    public class InstructionItem : WorkInstructionItem, IDetailItem
    {
        public string DisplayPicture => Picture;

        public bool HasVideo => !string.IsNullOrEmpty(Video);

        public bool HasAttachments => !string.IsNullOrEmpty(Attachment);
    }
}
