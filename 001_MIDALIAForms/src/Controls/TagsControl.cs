/*
 * Lays out the tags of TagList as wrapping chips in a FlexLayout through BindableLayout. A chip is
 * created for each item, and the chips are rebuilt when the bound list is replaced or, for an
 * observable collection, when it changes. Each chip binds to its item by property name, so items
 * need IsSelected, Name and ColorCode.
 */
using System.Collections;
using Xamarin.Forms;

namespace MIDALIA.Forms.Controls
{
    /// <summary>
    /// The tags of TagList, each in its colour (ColorCode) with its Name and a check box that
    /// selects it (IsSelected, two-way).
    /// </summary>
    public class TagsControl : ContentView
    {
        public static readonly BindableProperty TagListProperty = BindableProperty.Create(nameof(TagList), typeof(IEnumerable), typeof(TagsControl));

        public TagsControl()
        {
            var tags = new FlexLayout { Wrap = FlexWrap.Wrap };
            BindableLayout.SetItemTemplate(tags, new DataTemplate(() =>
            {
                var check = new CheckBox { Color = Color.White };
                check.SetBinding(CheckBox.IsCheckedProperty, "IsSelected", BindingMode.TwoWay);
                var name = new Label { TextColor = Color.White, FontSize = 12, FontAttributes = FontAttributes.Bold, VerticalOptions = LayoutOptions.Center };
                name.SetBinding(Label.TextProperty, "Name");
                var tag = new StackLayout { Orientation = StackOrientation.Horizontal, Margin = new Thickness(0, 20, 20, 0), Padding = new Thickness(5, 0, 10, 0), HeightRequest = 35, Children = { check, name } };
                // ColorCode is a string turned into a colour by the app-level
                // StringToColorConverter resource, which is looked up each time a chip is created,
                // so that resource must already exist.
                tag.SetBinding(BackgroundColorProperty, new Binding("ColorCode", converter: (IValueConverter)Application.Current.Resources["StringToColorConverter"]));
                return tag;
            }));
            tags.SetBinding(BindableLayout.ItemsSourceProperty, new Binding(nameof(TagList), source: this));
            Content = tags;
        }

        public IEnumerable TagList
        {
            get => (IEnumerable)GetValue(TagListProperty);
            set => SetValue(TagListProperty, value);
        }
    }
}
