namespace MIDALIA.Forms.Classes
{
    public static class TranslationExtensions
    {
        /// <summary>
        /// The text of the key in the core translation dictionary, as TranslateExtension gives it.
        /// </summary>
        public static string Translate(this string key) => MIDALIA.Core.Extensions.TranslateExtension.GetValueFromDictionary(key);
    }
}
