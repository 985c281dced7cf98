using System.Threading.Tasks;

namespace MIDALIA.Core.Interfaces
{
    /// <summary>
    /// The device camera reading a QR code; the platform registers it with the DependencyService.
    /// </summary>
    public interface IQRCodeScanner
    {
        /// <summary>
        /// Returns the text of the code in front of the camera, or null when none was read.
        /// </summary>
        Task<string> ScanAsync();
    }
}
