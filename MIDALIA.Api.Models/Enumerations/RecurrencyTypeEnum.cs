namespace MIDALIA.Api.Models.Enumerations
{
    /// <summary>
    /// How a task recurs, one value per recurrence editor.
    /// </summary>
    public enum RecurrencyTypeEnum
    {
        NoRecurrency,
        Week,
        Month,
        Shifts
    }
}
