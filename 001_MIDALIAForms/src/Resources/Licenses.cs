namespace MIDALIA.Forms.Resources
{
    /// <summary>
    /// The licence keys of outside libraries. No key is written here: the licence check stays in force.
    /// </summary>
    public static class Licenses
    {
        public const string SyncFusion = "";
    }
}
