// Stand-in for the device camera: it reads the QR code "in front of it", which MIDALIA_CAMERA_QR
// or a test sets.
using System;
using System.Threading.Tasks;
using MIDALIA.Core.Interfaces;

namespace FormsHost
{
    public class Camera : IQRCodeScanner
    {
        public static string CodeInView { get; set; } = Environment.GetEnvironmentVariable("MIDALIA_CAMERA_QR");

        public Task<string> ScanAsync() => Task.FromResult(CodeInView);
    }
}
