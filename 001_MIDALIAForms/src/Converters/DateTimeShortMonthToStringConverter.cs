namespace MIDALIA.Forms.Converters
{
    /// <summary>
    /// A date and time as text, with the month's short name.
    /// </summary>
    public class DateTimeShortMonthToStringConverter : DateToStringConverter
    {
        protected override string Format => "dd MMM yyyy HH:mm";
    }
}
