/*
 * Markup extension that uses its Text as a key for the core TranslateExtension dictionary lookup
 * and returns that result to XAML.
 */
using Xamarin.Forms.Xaml;
using Xamarin.Forms;
using System;
using Xamarin.Essentials;

namespace MIDALIA.Forms.Classes
{
    [ContentProperty("Text")]
    public class TranslateExtension : IMarkupExtension
    {
        public string Text { get; set; }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            return MIDALIA.Core.Extensions.TranslateExtension.GetValueFromDictionary(Text);
        }
    }
}
