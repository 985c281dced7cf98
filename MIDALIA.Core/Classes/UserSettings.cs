using MIDALIA.Api.Models.Enumerations;

namespace MIDALIA.Core.Classes
{
    /// <summary>
    /// What the logged-in user may do.
    /// </summary>
    public static class UserSettings
    {
        public static RoleTypeEnum RoleType { get; set; }
    }
}
