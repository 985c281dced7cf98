namespace MIDALIA.Forms.Converters
{
    /// <summary>
    /// A date and time as text.
    /// </summary>
    public class DateTimeToStringConverter : DateToStringConverter
    {
        protected override string Format => "dd-MM-yyyy HH:mm";
    }
}
