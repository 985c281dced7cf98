using System.Collections.Generic;
using MIDALIA.Api.Models.Tags;

namespace MIDALIA.Api.Models.Instructions
{
    /// <summary>
    /// One item of a work instruction: a picture or a video with its text, and an attachment
    /// (AttachmentType 1: a PDF, else a link).
    /// </summary>
    public class WorkInstructionItem
    {
        public int Id { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public string Picture { get; set; }

        public string Video { get; set; }

        public string Attachment { get; set; }

        public int AttachmentType { get; set; }

        public List<Tag> Tags { get; set; } = new List<Tag>();
    }
}
