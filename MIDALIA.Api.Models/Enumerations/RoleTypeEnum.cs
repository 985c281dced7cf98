namespace MIDALIA.Api.Models.Enumerations
{
    /// <summary>
    /// What a user may do: a basic user does the tasks, a shift leader and a manager may also
    /// change them.
    /// </summary>
    public enum RoleTypeEnum
    {
        Basic,
        ShiftLeader,
        Manager
    }
}
