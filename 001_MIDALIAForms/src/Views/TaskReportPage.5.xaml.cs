using MIDALIA.Core.Interfaces.Utils;
using Xamarin.Forms;

namespace MIDALIA.Forms.Views
{
    public partial class TaskReportPage : ContentPage, IViewResizer
    {
        private DataTemplate CreateNodeTemplate()
        {
            return new DataTemplate(LoadNodeTemplate);
        }

        /// <summary>
        /// The template calls this once per row, so each row gets its own label, grid and cell
        /// rather than sharing view instances.
        /// </summary>
        private object LoadNodeTemplate()
        {
            var nameLabel = new Label
            {
                FontFamily = GetStaticResource("RobotoLight") as string,
                FontSize = Device.GetNamedSize(NamedSize.Title, typeof(Label)),
                TextColor = Color.Black,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                VerticalTextAlignment = TextAlignment.Center
            };
            // The path resolves against the row's binding context, so each item must expose a
            // Content object with a Name.
            nameLabel.SetBinding(Label.TextProperty, "Content.Name");

            var grid = new Grid
            {
                Padding = new Thickness(10, 6, 0, 6),
                RowSpacing = 1,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetColumn(grid, 1);
            grid.Children.Add(nameLabel);

            return new ViewCell { View = grid };
        }

        /// <summary>
        /// Page resources take precedence over application resources. Returns null when neither
        /// holds the key, which leaves the label's FontFamily unset.
        /// </summary>
        private object GetStaticResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;

            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;

            return null;
        }
    }
}
