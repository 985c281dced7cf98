// Stand-in for Syncfusion.Licensing's SyncfusionLicenseProvider: no licence key is valid here.
using System.Diagnostics;

namespace Syncfusion.Licensing
{
    public static class SyncfusionLicenseProvider
    {
        /// <summary>Accepts no key: the key is neither checked nor kept, and the app runs unlicensed.</summary>
        public static void RegisterLicense(string licenseKey)
        {
            Trace.WriteLine("Syncfusion stand-in: no licence key is accepted; the app runs unlicensed.");
        }
    }
}
