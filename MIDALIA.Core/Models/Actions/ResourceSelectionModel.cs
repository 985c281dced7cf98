namespace MIDALIA.Core.Models.Actions
{
    /// <summary>
    /// A user picked in the assign popup; ShowIcon marks it with the user icon.
    /// </summary>
    public class ResourceSelectionModel : ResourceModel
    {
        public bool ShowIcon { get; set; }
    }
}
