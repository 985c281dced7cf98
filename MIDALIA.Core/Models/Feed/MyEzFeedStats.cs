namespace MIDALIA.Core.Models.Feed
{
    /// <summary>
    /// What the user gave to the area's feed: posts, comments and likes.
    /// </summary>
    public class MyEzFeedStats
    {
        public int MyPostsTotal { get; set; }

        public int MyCommentsTotal { get; set; }

        public int MyLikesTotal { get; set; }
    }
}
