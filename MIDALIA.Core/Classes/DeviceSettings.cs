namespace MIDALIA.Core.Classes
{
    /// <summary>
    /// The screen size that the pages last measured.
    /// </summary>
    public static class DeviceSettings
    {
        public static double ScreenHeight { get; set; }

        public static double ScreenWidth { get; set; }
    }
}
