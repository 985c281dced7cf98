namespace MIDALIA.Api.Models.Enumerations
{
    /// <summary>
    /// The kind of value a task property holds, which picks its editor.
    /// </summary>
    public enum PropertyValueTypeEnum
    {
        Integer,
        Decimal,
        String,
        Date,
        DateTime,
        Time,
        File
    }
}
