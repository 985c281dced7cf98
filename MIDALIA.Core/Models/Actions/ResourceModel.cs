namespace MIDALIA.Core.Models.Actions
{
    /// <summary>
    /// A user an action can be assigned to, by name.
    /// </summary>
    public class ResourceModel
    {
        public int Id { get; set; }

        public string Text { get; set; }
    }
}
