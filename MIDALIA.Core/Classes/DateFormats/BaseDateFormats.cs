namespace MIDALIA.Core.Classes.DateFormats
{
    /// <summary>
    /// The date formats the views show dates in.
    /// </summary>
    public static class BaseDateFormats
    {
        public static string DayFirstShortMonthDateTimeFormat => "dd MMM yyyy HH:mm";
    }
}
