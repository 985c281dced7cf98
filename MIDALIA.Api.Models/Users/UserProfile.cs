namespace MIDALIA.Api.Models.Users
{
    /// <summary>
    /// The logged-in user's profile; Picture is the server path of the photo, or null.
    /// </summary>
    public class UserProfile
    {
        public int Id { get; set; }

        public string FirstName { get; set; }

        public string LastName { get; set; }

        public string Email { get; set; }

        public string Picture { get; set; }
    }
}
