// Stand-in for Xamarin.Essentials' device APIs (DeviceInfo, DevicePlatform, DeviceDisplay, DisplayInfo, DisplayOrientation, AppTheme): the host is the device, its screen the one Xamarin.Forms' host reports, at density 1.
using System;
using Xamarin.Forms;

namespace Xamarin.Essentials
{
    public static class DeviceInfo
    {
        public static string Model => Environment.MachineName;

        public static DevicePlatform Platform => new DevicePlatform(Device.RuntimePlatform);
    }

    public readonly struct DevicePlatform : IEquatable<DevicePlatform>
    {
        private readonly string name;

        public DevicePlatform(string name) => this.name = name;

        public static DevicePlatform UWP { get; } = new DevicePlatform("UWP");

        public bool Equals(DevicePlatform other) => string.Equals(name, other.name, StringComparison.Ordinal);

        public override bool Equals(object obj) => obj is DevicePlatform other && Equals(other);

        public override int GetHashCode() => name?.GetHashCode() ?? 0;

        public override string ToString() => name ?? string.Empty;

        public static bool operator ==(DevicePlatform left, DevicePlatform right) => left.Equals(right);

        public static bool operator !=(DevicePlatform left, DevicePlatform right) => !left.Equals(right);
    }

    public static class DeviceDisplay
    {
        /// <summary>
        /// Width and height come from the host's scaled screen size with Density fixed at 1, unlike
        /// Xamarin.Essentials, which reports the main display in pixels with its real density.
        /// </summary>
        public static DisplayInfo MainDisplayInfo =>
            new DisplayInfo(Device.Info.ScaledScreenSize.Width, Device.Info.ScaledScreenSize.Height, 1);
    }

    public readonly struct DisplayInfo
    {
        public DisplayInfo(double width, double height, double density)
        {
            Width = width;
            Height = height;
            Density = density;
        }

        public double Width { get; }

        public double Height { get; }

        public double Density { get; }
    }

    public enum DisplayOrientation
    {
        Unknown,
        Portrait,
        Landscape
    }

    public enum AppTheme
    {
        Unspecified,
        Light,
        Dark
    }
}
