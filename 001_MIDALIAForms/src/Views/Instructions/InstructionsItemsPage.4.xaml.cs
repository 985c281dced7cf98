using MIDALIA.Forms.Controls;
using FFImageLoading.Forms;
using Xamarin.Forms;

namespace MIDALIA.Forms.Views.Instructions;

public partial class InstructionsItemsPage : ContentPage
{
    private DataTemplate CreateInstructionItemTemplate()
    {
        return new DataTemplate(() =>
        {
            var itemGrid = new Grid
            {
                BackgroundColor = Color.White
            };

            var tapGesture = new TapGestureRecognizer();
            // The command comes from the page's binding context, not the row's, because each row's
            // BindingContext is the item itself; the source is looked up by the name "Page" once
            // per created row.
            tapGesture.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.NavigateToCarouselViewCommand", source: this.FindByName<Element>("Page")));
            // "." passes the whole tapped item, so the carousel can start at that item.
            tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
            itemGrid.GestureRecognizers.Add(tapGesture);

            // Pictures get a fixed 160-unit column; the name takes the remaining width.
            itemGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(160) });
            itemGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            var picture = new CustomImageOnline();
            Grid.SetColumn(picture, 0);
            picture.SetBinding(CustomImage.ImageUrlProperty, new Binding("DisplayPicture"));
            // IsOpaque is set because the picture sits on a white row and is stretched to fill its
            // cell.
            picture.SetValue(CachedImage.IsOpaqueProperty, true);
            picture.SetValue(CachedImage.AspectProperty, Aspect.Fill);
            itemGrid.Children.Add(picture);

            var textLayout = new StackLayout
            {
                Margin = new Thickness(20),
                Spacing = 10
            };
            Grid.SetColumn(textLayout, 1);

            var nameLabel = new Label
            {
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            nameLabel.SetBinding(Label.TextProperty, new Binding("Name"));
            textLayout.Children.Add(nameLabel);

            itemGrid.Children.Add(textLayout);
            return itemGrid;
        });
    }
}
