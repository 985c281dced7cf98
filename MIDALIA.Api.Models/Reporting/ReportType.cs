namespace MIDALIA.Api.Models.Reporting
{
    /// <summary>
    /// The period a report covers.
    /// </summary>
    public enum ReportType
    {
        ThisWeek,
        ThisMonth,
        ThisYear
    }
}
