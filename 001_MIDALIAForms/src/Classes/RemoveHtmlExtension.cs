/*
 * Markup extension that returns its Text with each "<br/>" replaced by the platform newline; other
 * markup is left as is, and Text must be set.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MIDALIA.Forms.Classes
{
    [ContentProperty("Text")]
    internal class RemoveHtmlExtension : IMarkupExtension
    {
        #region Properties

        public string Text { get; set; }

        #endregion

        #region IMarkupExtension

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            return Text.Replace("<br/>", Environment.NewLine);
        }

        #endregion

    }
}
