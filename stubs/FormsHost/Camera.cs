// Stand-in for the device camera: it reads the QR code "in front of it", which MIDALIA_CAMERA_QR
// or a test sets, and takes the photo in front of it: a copy of the image file that
// MIDALIA_CAMERA_PHOTO or a test names.
using System;
using System.IO;
using System.Threading.Tasks;
using MIDALIA.Core.Interfaces;

namespace FormsHost
{
    public class Camera : IQRCodeScanner, IPhotoCamera
    {
        public static string CodeInView { get; set; } = Environment.GetEnvironmentVariable("MIDALIA_CAMERA_QR");

        public static string PhotoInView { get; set; } = Environment.GetEnvironmentVariable("MIDALIA_CAMERA_PHOTO");

        public Task<string> ScanAsync() => Task.FromResult(CodeInView);

        public Task<string> TakePhotoAsync()
        {
            if (PhotoInView == null)
                return Task.FromResult<string>(null);
            var photo = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + Path.GetExtension(PhotoInView));
            File.Copy(PhotoInView, photo);
            return Task.FromResult(photo);
        }
    }
}
