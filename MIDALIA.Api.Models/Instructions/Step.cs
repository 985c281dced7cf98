namespace MIDALIA.Api.Models.Instructions
{
    /// <summary>
    /// A step of a task template's instructions: its number, text, and picture or video (Picture
    /// is then the video's preview).
    /// </summary>
    public class Step
    {
        public int TemplateId { get; set; }

        public int Index { get; set; }

        public string Description { get; set; }

        public string Picture { get; set; }

        public string Video { get; set; }
    }
}
