namespace MIDALIA.Core.Enumerations
{
    /// <summary>
    /// The status of an action: past its due date, resolved, or still open.
    /// </summary>
    public enum ActionStatusEnum
    {
        PastDue,
        Resolved,
        Unresolved
    }
}
