using System;
using System.Collections.Generic;
using System.Linq;
using MIDALIA.Api.Models.SiteBlogs;
using MIDALIA.Core.Classes;
using MIDALIA.Core.Models.Users;

namespace MIDALIA.Core.Models.Feed
{
    /// <summary>
    /// A post or comment of the feed as the cells show it.
    /// </summary>
    public class FeedMessageItem : SiteBlogItem
    {
        public DateTime ItemLocalDate => CreatedAt.ToLocalTime();

        public string AvatarUrl => ServerUrl(UserPicture);

        public bool CanModifyPost => UserId == Settings.UserId;

        public bool IsLikedByMe => Likes.Any(l => l.UserId == Settings.UserId);

        public List<UserProfileModel> LikedUsers => Likes.Select(l => new UserProfileModel { FullName = l.FullName, Picture = ServerUrl(l.Picture) }).ToList();

        /// <summary>
        /// The comments on this post, oldest first.
        /// </summary>
        public List<FeedMessageItem> Comments { get; } = new List<FeedMessageItem>();

        private static string ServerUrl(string path) => path == null ? null : new Uri(new Uri(Settings.ServerUrl), path).AbsoluteUri;
    }
}
