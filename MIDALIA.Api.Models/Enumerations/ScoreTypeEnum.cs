namespace MIDALIA.Api.Models.Enumerations
{
    /// <summary>
    /// How a task is scored: with thumbs up/down, or with a number.
    /// </summary>
    public enum ScoreTypeEnum
    {
        Thumbs,
        Score
    }
}
