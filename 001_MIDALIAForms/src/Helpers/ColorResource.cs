/*
 * Holds the resource keys of the app's colours as constants, so code can look a colour up in the
 * application resources without spelling the key; StatusToColorConverter uses the same GreenColor
 * and RedColor texts literally.
 */
namespace MIDALIA.Forms.Helpers
{
    /// <summary>
    /// The keys of the app's colours in the application resources.
    /// </summary>
    public static class ColorResource
    {
        public const string RedColor = "RedColor";
        public const string GrayColor = "GrayColor";
        public const string YellowColor = "YellowColor";
        public const string OrangeColor = "OrangeColor";
        public const string BlueColor = "BlueColor";
        public const string PurpleColor = "PurpleColor";
        public const string GreenColor = "GreenColor";
        public const string LightOrangeColor = "LightOrangeColor";
        public const string VioletColor = "VioletColor";
        public const string PinkColor = "PinkColor";
    }
}
