using MIDALIA.Api.Models.Enumerations;

namespace MIDALIA.Api.Models.Authentication
{
    /// <summary>
    /// What the server answers to a right login: the token for the next calls and who logged in.
    /// </summary>
    public class LoginResult
    {
        public string Token { get; set; }

        public int UserId { get; set; }

        public string Username { get; set; }

        public string FullName { get; set; }

        public RoleTypeEnum Role { get; set; }
    }
}
