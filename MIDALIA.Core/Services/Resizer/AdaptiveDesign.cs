namespace MIDALIA.Core.Services.Resizer
{
    /// <summary>
    /// The sizes of screen an adaptive page lays itself out for, from the narrowest.
    /// </summary>
    public enum TypeOfDevice
    {
        Phone,
        Mid,
        Wide,
        XL
    }

    /// <summary>
    /// A screen size and the number of columns its grids show.
    /// </summary>
    public class DeviceConfig
    {
        public TypeOfDevice DeviceType { get; set; }

        public int Columns { get; set; }
    }

    public static class AdaptiveDesign
    {
        /// <summary>
        /// The size of screen a width in physical pixels falls in: below 600 a phone, below 905
        /// mid, below 1240 wide, else XL; each wider size shows one column more.
        /// </summary>
        public static DeviceConfig GetDeviceConfig(double widthPixels)
        {
            if (widthPixels < 600)
                return new DeviceConfig { DeviceType = TypeOfDevice.Phone, Columns = 2 };
            if (widthPixels < 905)
                return new DeviceConfig { DeviceType = TypeOfDevice.Mid, Columns = 3 };
            if (widthPixels < 1240)
                return new DeviceConfig { DeviceType = TypeOfDevice.Wide, Columns = 4 };
            return new DeviceConfig { DeviceType = TypeOfDevice.XL, Columns = 5 };
        }
    }
}
