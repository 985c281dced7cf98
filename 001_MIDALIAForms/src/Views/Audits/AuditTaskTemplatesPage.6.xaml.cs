using Autofac;
using MIDALIA.Api.Models;
using MIDALIA.Core.Models.Actions;
using MIDALIA.Core.Models.Audits;
using MIDALIA.Core.Models.Tasks;
using MIDALIA.Core.ViewModels.Audits;
using MIDALIA.Forms;
using MIDALIA.Forms.Views;
using Xamarin.Essentials;
using Xamarin.Forms;
using MIDALIA.Forms.Views.Audits;

namespace MIDALIA.Forms.Views.Audits
{
    [Xamarin.Forms.Xaml.XamlCompilation(Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class AuditTaskTemplatesPage : ContentPage
    {
        /// <summary>
        /// Expression-bodied property: every read builds a new DataTemplate, and the factory runs
        /// once per cell the list creates, so each row gets its own label and grid.
        /// </summary>
        private DataTemplate FilterItemTemplate => new DataTemplate(() =>
        {
            // The font comes from the page's own resources first, falling back to the
            // application's; if neither yields a string, FontFamily is null and the platform
            // default font is used.
            var label = new Label
            {
                VerticalTextAlignment = TextAlignment.Center,
                TextColor = Color.Black,
                FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
                VerticalOptions = LayoutOptions.CenterAndExpand,
                FontFamily = (Resources != null && Resources.TryGetValue("RobotoLight", out var font)
                    ? font
                    : Application.Current?.Resources["RobotoLight"]) as string,
                MaxLines = 1,
                LineBreakMode = LineBreakMode.TailTruncation
            };
            // Binds to each item's Name, so items must expose it.
            label.SetBinding(Label.TextProperty, nameof(FilterModel.Name));

            var grid = new Grid
            {
                RowSpacing = 1,
                Padding = new Thickness(0, 0, 10, 15),
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetColumn(grid, 1);
            grid.Children.Add(label);

            return new ViewCell { View = grid };
        });
    }
}
