namespace MIDALIA.Api.Models.Authentication
{
    /// <summary>
    /// What the app sends to change the logged-in user's password.
    /// </summary>
    public class ChangePasswordModel
    {
        public string OldPassword { get; set; }

        public string NewPassword { get; set; }
    }
}
