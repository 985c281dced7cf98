/*
 * Plain data for a user's profile, holding the username, full name and picture.
 */
namespace MIDALIA.Core.Models.Users
{
    public class UserProfileModel
    {
        public string Username { get; set; }

        public string FullName { get; set; }

        public string Picture { get; set; }
    }
}
