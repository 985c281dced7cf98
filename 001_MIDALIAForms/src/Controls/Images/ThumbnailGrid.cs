/*
 * Lays out one 55 by 55 online image for each item of Thumbnails in a flex layout that wraps onto
 * new rows. Setting Thumbnails hands the same collection to BindableLayout as the items source,
 * and the template set in the constructor builds each child.
 */
using System.Collections;
using Xamarin.Forms;

namespace MIDALIA.Forms.Controls.Images
{
    /// <summary>
    /// The thumbnails of attachments, side by side and wrapping: one image per picture address in
    /// Thumbnails.
    /// </summary>
    public class ThumbnailGrid : FlexLayout
    {
        public static readonly BindableProperty ThumbnailsProperty = BindableProperty.Create(nameof(Thumbnails), typeof(IEnumerable), typeof(ThumbnailGrid),
            propertyChanged: (b, o, n) => BindableLayout.SetItemsSource(b, (IEnumerable)n));

        public ThumbnailGrid()
        {
            Wrap = FlexWrap.Wrap;
            BindableLayout.SetItemTemplate(this, new DataTemplate(() =>
            {
                var thumbnail = new CustomImageOnline { WidthRequest = 55, HeightRequest = 55, Margin = 2, Aspect = Aspect.AspectFill };
                // The path "." binds ImageUrl to the item itself, so Thumbnails holds the picture
                // addresses. With a margin of 2 on every side, each tile takes 59 across.
                thumbnail.SetBinding(CustomImage.ImageUrlProperty, ".");
                return thumbnail;
            }));
        }

        public IEnumerable Thumbnails
        {
            get => (IEnumerable)GetValue(ThumbnailsProperty);
            set => SetValue(ThumbnailsProperty, value);
        }
    }
}
