namespace MIDALIA.Core.Enumerations
{
    /// <summary>
    /// The period of a task overview bar: the tasks due in it, or the ones overdue.
    /// </summary>
    public enum TaskPeriod
    {
        Shift,
        Today,
        Week,
        OverDue
    }
}
