namespace MIDALIA.Core.Interfaces.Utils
{
    /// <summary>
    /// The device's status bar; the platform registers it with the DependencyService.
    /// </summary>
    public interface IStatusBarService
    {
        void HideStatusBar();
    }
}
