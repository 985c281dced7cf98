using System;
using System.Collections.Generic;

namespace MIDALIA.Api.Models.SiteBlogs
{
    /// <summary>
    /// A factory update posted in a work area's feed, or a comment on one (ParentId is the post).
    /// </summary>
    public class SiteBlogItem
    {
        public int Id { get; set; }

        public int AreaId { get; set; }

        public int? ParentId { get; set; }

        public int UserId { get; set; }

        public string Username { get; set; }

        public string UserPicture { get; set; }

        public string Title { get; set; }

        public string Description { get; set; }

        public DateTime CreatedAt { get; set; }

        public bool IsSticky { get; set; }

        public List<SiteBlogLike> Likes { get; set; } = new List<SiteBlogLike>();
    }
}
