namespace MIDALIA.Forms.Controls
{
    /// <summary>
    /// The CustomImage of the lists and slides that show images from the server.
    /// </summary>
    public class CustomImageOnline : CustomImage
    {
    }
}
