using MIDALIA.Core.Interfaces.Utils;
using Xamarin.Forms;

namespace MIDALIA.Forms.Views.Actions
{
    using Models = Core.Models.Actions;

    public partial class ActionNewPage : ContentPage, IViewResizer
    {
        private static DataTemplate CreateResourceSelectionTemplate()
        {
            // The factory runs once per row the list creates, so each row gets its own labels and
            // bindings resolved against that row's item.
            return new DataTemplate(() =>
            {
                // If the resource is missing, materialFont stays null and the label falls back to
                // the default font.
                Application.Current.Resources.TryGetValue("MaterialFontFamily", out var materialFont);
                var materialIcon = new Label { Text = "\uE7FD", VerticalOptions = LayoutOptions.Center, FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)), FontFamily = (string)materialFont };
                // Binding IsVisible keeps the icon's slot only when ShowIcon is true, so
                // unselected rows show just the text.
                materialIcon.SetBinding(IsVisibleProperty, new Binding(nameof(Models.ResourceSelectionModel.ShowIcon)));
                var textLabel = new Label { VerticalOptions = LayoutOptions.Center };
                textLabel.SetBinding(Label.TextProperty, new Binding(nameof(Models.ResourceSelectionModel.Text)));
                return new StackLayout { Children = { materialIcon, textLabel }, Orientation = StackOrientation.Horizontal };
            });
        }
    }
}
