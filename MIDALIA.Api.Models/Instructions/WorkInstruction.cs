using System.Collections.Generic;
using MIDALIA.Api.Models.Tags;

namespace MIDALIA.Api.Models.Instructions
{
    /// <summary>
    /// A work instruction of an area: its items show how a job is done. TemplateIds are the task
    /// templates whose tasks it explains.
    /// </summary>
    public class WorkInstruction
    {
        public int Id { get; set; }

        public int AreaId { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public string Picture { get; set; }

        public List<int> TemplateIds { get; set; } = new List<int>();

        public List<Tag> Tags { get; set; } = new List<Tag>();
    }
}
