using MIDALIA.Forms.Classes;
using Xamarin.Forms;

namespace MIDALIA.Forms
{
    /// <summary>
    /// The colours of the status indicator, from the application resources.
    /// </summary>
    public static class baseindicatorstatus
    {
        public static Color GreenStatus => ResourceHelper.GetValueFromResources<Color>("GreenColor");

        public static Color RedStatus => ResourceHelper.GetValueFromResources<Color>("RedColor");
    }
}
