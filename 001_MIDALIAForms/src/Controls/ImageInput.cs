/*
 * Turns a transparent SfButton into a 150 by 150 picture tile. Its content is a grid holding an
 * image and, along the bottom edge, a half-transparent caption strip. The image, the strip's
 * visibility and the button's command parameter are all bound to this control's own properties, so
 * a page only sets CurrentMediaItem, ShowMediaOverlay and the inherited Command.
 */
using System.Windows.Input;
using MIDALIA.Forms.Classes;
using Syncfusion.XForms.Buttons;
using Xamarin.Forms;

namespace MIDALIA.Forms.Controls
{
    /// <summary>
    /// An attachment tile: the picture of CurrentMediaItem (PictureUrl, IsLocalFile), with a
    /// "change" overlay while ShowMediaOverlay; a tap runs Command with the media item.
    /// </summary>
    public class ImageInput : SfButton
    {
        public static readonly BindableProperty CurrentMediaItemProperty = BindableProperty.Create(nameof(CurrentMediaItem), typeof(object), typeof(ImageInput));

        public static readonly BindableProperty ShowMediaOverlayProperty = BindableProperty.Create(nameof(ShowMediaOverlay), typeof(bool), typeof(ImageInput), false);

        public ImageInput()
        {
            BackgroundColor = Color.Transparent;
            WidthRequest = 150;
            HeightRequest = 150;
            // The command receives the whole media item, not its address, and the parameter
            // follows each new CurrentMediaItem.
            SetBinding(CommandParameterProperty, new Binding(nameof(CurrentMediaItem), source: this));

            var image = new CustomImage { Aspect = Aspect.AspectFill };
            // CurrentMediaItem is typed object, so these dotted paths are looked up on whatever
            // object is set at run time, not on a known type.
            image.SetBinding(CustomImage.IsLocalFileProperty, new Binding(nameof(CurrentMediaItem) + ".IsLocalFile", source: this));
            image.SetBinding(CustomImage.ImageUrlProperty, new Binding(nameof(CurrentMediaItem) + ".PictureUrl", source: this));

            var overlay = new Label
            {
                Text = "EDIT_SCREEN_EDIT_PHOTO_BUTTON_TITLE".Translate(),
                TextColor = Color.White,
                BackgroundColor = Color.FromRgba(0, 0, 0, 0.5),
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.End,
                Padding = 5
            };
            overlay.SetBinding(IsVisibleProperty, new Binding(nameof(ShowMediaOverlay), source: this));

            // Both children share the grid's single cell, and the later one, the label, is drawn
            // over the image.
            Content = new Grid { Children = { image, overlay } };
        }

        /// <summary>
        /// The media item shown: a picture with PictureUrl and IsLocalFile.
        /// </summary>
        public object CurrentMediaItem
        {
            get => GetValue(CurrentMediaItemProperty);
            set => SetValue(CurrentMediaItemProperty, value);
        }

        public bool ShowMediaOverlay
        {
            get => (bool)GetValue(ShowMediaOverlayProperty);
            set => SetValue(ShowMediaOverlayProperty, value);
        }
    }
}
