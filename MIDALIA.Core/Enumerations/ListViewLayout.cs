namespace MIDALIA.Core.Enumerations
{
    /// <summary>
    /// How a list shows its items: in rows (Linear) or as tiles (Grid). The views also write
    /// "GridView" and "Vertical", which are the same layouts.
    /// </summary>
    public enum ListViewLayout
    {
        Linear,
        Grid,
        GridView = Grid,
        Vertical = Linear
    }
}
