using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace MIDALIA.Core.Extensions
{
    /// <summary>
    /// The translation dictionary: the English texts of Resources/en.json by key.
    /// </summary>
    public static class TranslateExtension
    {
        private static Dictionary<string, string> dictionary;

        /// <summary>
        /// Returns the text of the key, or the key itself when the dictionary has no text for it.
        /// </summary>
        public static string GetValueFromDictionary(this string key)
        {
            if (dictionary == null)
            {
                using var stream = typeof(TranslateExtension).Assembly.GetManifestResourceStream("MIDALIA.Core.Resources.en.json");
                dictionary = JsonConvert.DeserializeObject<Dictionary<string, string>>(new StreamReader(stream).ReadToEnd());
            }

            return key != null && dictionary.TryGetValue(key, out var value) ? value : key;
        }
    }
}
