namespace MIDALIA.Core.Interfaces.Utils
{
    /// <summary>
    /// A page that arranges its views anew for the tablet's wider screen.
    /// </summary>
    public interface IViewResizer
    {
        void RecalculateViewElementsPositions();
    }
}
