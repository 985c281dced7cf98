namespace MIDALIA.Api.Models.Authentication
{
    /// <summary>
    /// What the app sends to log a user in.
    /// </summary>
    public class LoginModel
    {
        public string Username { get; set; }

        public string Password { get; set; }
    }
}
