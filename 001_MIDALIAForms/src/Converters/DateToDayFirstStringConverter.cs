namespace MIDALIA.Forms.Converters
{
    /// <summary>
    /// A date as text, the day before the month's name.
    /// </summary>
    public class DateToDayFirstStringConverter : DateToStringConverter
    {
        protected override string Format => "dd MMMM yyyy";
    }
}
