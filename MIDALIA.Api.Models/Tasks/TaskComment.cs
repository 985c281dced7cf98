using System;
using System.Collections.Generic;
using MIDALIA.Api.Models.Tags;

namespace MIDALIA.Api.Models.Tasks
{
    /// <summary>
    /// The comment on a task or a checklist's item: its text and tags, who wrote it and when, and
    /// the addresses of its photos.
    /// </summary>
    public class TaskComment
    {
        public string CommentText { get; set; }

        public string CreatedBy { get; set; }

        public DateTime CreatedAt { get; set; }

        public List<Tag> Tags { get; set; } = new List<Tag>();

        public List<string> Attachments { get; set; } = new List<string>();
    }
}
