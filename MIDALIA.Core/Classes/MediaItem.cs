namespace MIDALIA.Core.Classes
{
    /// <summary>
    /// A picture: on the server, or a file on the device not yet sent (IsLocalFile).
    /// </summary>
    public class MediaItem
    {
        public string PictureUrl { get; set; }

        public bool IsLocalFile { get; set; }

        public bool IsVideo { get; set; }
    }
}
