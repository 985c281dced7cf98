namespace MIDALIA.Forms.Converters
{
    /// <summary>
    /// The same as ReverseBooleanConverter, under the name some views use.
    /// </summary>
    public class BooleanNotConverter : ReverseBooleanConverter
    {
    }
}
