namespace MIDALIA.Core.Interfaces.Utils
{
    /// <summary>
    /// A page that lays its elements out again for the screen's size; a page that lays itself out
    /// by its layouts alone has nothing to do.
    /// </summary>
    public interface IViewResizer
    {
        void RecalculateViewElementsPositions() { }
    }
}
