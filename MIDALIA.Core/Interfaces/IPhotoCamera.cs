using System.Threading.Tasks;

namespace MIDALIA.Core.Interfaces
{
    /// <summary>
    /// The device camera taking a photo; the platform registers it with the DependencyService.
    /// </summary>
    public interface IPhotoCamera
    {
        /// <summary>
        /// Returns the file of the photo taken, or null when none was taken.
        /// </summary>
        Task<string> TakePhotoAsync();
    }
}
