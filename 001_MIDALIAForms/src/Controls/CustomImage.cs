/*
 * Picks the cached image's Source from three bindable properties and recomputes it whenever any of
 * them changes. Because every change looks at the current values of all three, the order in which
 * ImageUrl, IsLocalFile and Placeholder are set does not matter.
 */
using System;
using FFImageLoading.Forms;
using Xamarin.Forms;

namespace MIDALIA.Forms.Controls
{
    /// <summary>
    /// Shows the image at ImageUrl: a web address, or a file on the device when IsLocalFile; the
    /// Placeholder image stands in while there is none to show.
    /// </summary>
    public class CustomImage : CachedImage
    {
        public static readonly BindableProperty ImageUrlProperty = BindableProperty.Create(nameof(ImageUrl), typeof(string), typeof(CustomImage), propertyChanged: OnImageChanged);

        public static readonly BindableProperty IsLocalFileProperty = BindableProperty.Create(nameof(IsLocalFile), typeof(bool), typeof(CustomImage), false, propertyChanged: OnImageChanged);

        public static readonly BindableProperty PlaceholderProperty = BindableProperty.Create(nameof(Placeholder), typeof(string), typeof(CustomImage), propertyChanged: OnImageChanged);

        public string ImageUrl
        {
            get => (string)GetValue(ImageUrlProperty);
            set => SetValue(ImageUrlProperty, value);
        }

        public bool IsLocalFile
        {
            get => (bool)GetValue(IsLocalFileProperty);
            set => SetValue(IsLocalFileProperty, value);
        }

        public string Placeholder
        {
            get => (string)GetValue(PlaceholderProperty);
            set => SetValue(PlaceholderProperty, value);
        }

        /// <summary>
        /// Chooses in this order: the local file at ImageUrl when IsLocalFile is true and a URL is
        /// set; otherwise an absolute URI; otherwise the Placeholder file, or no image at all. For
        /// example, ImageUrl "logo.png" with IsLocalFile false is not an absolute URI, so the
        /// Placeholder shows.
        /// </summary>
        private static void OnImageChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var image = (CustomImage)bindable;
            var url = image.ImageUrl;
            if (!string.IsNullOrEmpty(url) && image.IsLocalFile)
            {
                image.Source = ImageSource.FromFile(url);
            }
            else if (Uri.TryCreate(url, UriKind.Absolute, out var uri))
            {
                image.Source = ImageSource.FromUri(uri);
            }
            else
            {
                // An empty Placeholder sets Source to null instead of keeping the previous image.
                image.Source = string.IsNullOrEmpty(image.Placeholder) ? null : ImageSource.FromFile(image.Placeholder);
            }
        }
    }
}
