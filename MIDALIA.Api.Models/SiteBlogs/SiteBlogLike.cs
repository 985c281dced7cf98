namespace MIDALIA.Api.Models.SiteBlogs
{
    /// <summary>
    /// Who liked a post or comment.
    /// </summary>
    public class SiteBlogLike
    {
        public int UserId { get; set; }

        public string FullName { get; set; }

        public string Picture { get; set; }
    }
}
