namespace MIDALIA.Core.Enumerations
{
    /// <summary>
    /// The past period of a task overview gauge: the previous shift, yesterday or last week.
    /// </summary>
    public enum AggregationTimeInterval
    {
        Shift,
        Day,
        Week
    }
}
