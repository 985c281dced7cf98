using MIDALIA.Api.Models.Tags;

namespace MIDALIA.Core.Models.Tasks
{
    /// <summary>
    /// A tag that a comment can be given; IsSelected while the comment has it.
    /// </summary>
    public class TagModel : Tag
    {
        public bool IsSelected { get; set; }
    }
}
