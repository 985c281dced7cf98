namespace MIDALIA.Core.Utils
{
    /// <summary>
    /// Texts the views put between their parts.
    /// </summary>
    public static class ConstHelper
    {
        public const string COLON_STRING = ":";
    }
}
