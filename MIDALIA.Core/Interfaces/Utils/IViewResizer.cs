namespace MIDALIA.Core.Interfaces.Utils
{
    /// <summary>
    /// A page that lays its elements out again for the screen's size.
    /// </summary>
    public interface IViewResizer
    {
        void RecalculateViewElementsPositions();
    }
}
