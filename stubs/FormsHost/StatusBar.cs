// Stand-in for the device's status bar: it records that the app hid it.
using MIDALIA.Core.Interfaces.Utils;

namespace FormsHost
{
    public class StatusBar : IStatusBarService
    {
        public bool IsHidden { get; private set; }

        public void HideStatusBar() => IsHidden = true;
    }
}
