/*
 * Looks up a value by key in the application's resources or in a given dictionary and casts it to
 * T, returning default(T) when the key is missing. Both lookups pass the found value to
 * GetResource, which resolves string and double OnPlatform entries to the value for the current
 * runtime platform.
 */
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace MIDALIA.Forms.Classes
{
    public class ResourceHelper
    {
        #region Constructor

        private ResourceHelper() { }

        #endregion

        public static T GetValueFromResources<T>(string key)
        {
            if (Application.Current.Resources.TryGetValue(key, out var resourceValue))
            {
                return GetResource<T>(resourceValue);
            }

            return default;
        }

        public static T GetValueFromLocal<T>(ResourceDictionary resources, string key)
        {
            if (resources.TryGetValue(key, out var resourceValue))
            {
                return GetResource<T>(resourceValue);
            }

            return default;
        }

        private static T GetResource<T>(object value)
        {
            if (value is OnPlatform<string> onPlatform)
            {
                // Only the first platform name of each entry is compared, so an entry listing
                // several platforms matches only on its first; no match gives default.
                var platformValue = onPlatform.Platforms.Where((x) => x.Platform.First() == Device.RuntimePlatform).FirstOrDefault();

                if (platformValue == null)
                    return default;

                return (T)platformValue.Value;
            }
            else if (value is OnPlatform<double> onPlatformDouble)
            {
                var platformValue = onPlatformDouble.Platforms.Where((x) => x.Platform.First() == Device.RuntimePlatform).FirstOrDefault();

                if (platformValue == null)
                    return default;

                return (T)platformValue.Value;
            }
            else if (value != null)
            {
                return (T)value;
            }

            return default;
        }
    }
}
