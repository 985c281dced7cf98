namespace MIDALIA.Api.Models.Tags
{
    /// <summary>
    /// A label the server attaches to tasks, instructions and assessments: its name, colour and
    /// icon (a glyph of the icon font; IconStyle "solid" picks the solid font).
    /// </summary>
    public class Tag
    {
        public string Name { get; set; }

        public string ColorCode { get; set; }

        public string IconName { get; set; }

        public string IconStyle { get; set; }
    }
}
