using Xamarin.Forms;

namespace MIDALIA.Forms.Classes
{
    /// <summary>
    /// The app's colours, read from the application resources.
    /// </summary>
    public static class DynamicResource
    {
        public static Color RedColor => ResourceHelper.GetValueFromResources<Color>("RedColor");

        public static Color GreenColor => ResourceHelper.GetValueFromResources<Color>("GreenColor");
    }
}
