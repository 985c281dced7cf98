using MIDALIA.Core.Controls;
using MIDALIA.Core.Interfaces;
using MIDALIA.Core.Models;
using MIDALIA.Core.Models.ClockingIn;
using MIDALIA.Core.Models.Feed;
using MIDALIA.Core.Models.Machine;
using MIDALIA.Core.Models.Production;
using MIDALIA.Core.Models.Settings;
using MIDALIA.Core.ViewModels;
using MIDALIA.Core.ViewModels.Feed;
using MIDALIA.Core.ViewModels.ProductionPause;
using MIDALIA.Forms.Classes;
using MIDALIA.Forms.Controls.Popups;
using MIDALIA.Forms.Helpers;
using Syncfusion.XForms.Buttons;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static MIDALIA.Core.ConstCore;
using static MIDALIA.Forms.Views.Partial.PartRegistration;

namespace MIDALIA.Forms.Views.Feed
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FeedPage : ContentPage
    {
        private DataTemplate CreateFactoryUpdatesHeaderTemplate()
        {
            // The factory runs each time the template is inflated, so every header gets its own
            // views instead of sharing one instance.
            return new DataTemplate(() =>
            {
                var headerLayout = new StackLayout
                {
                    Margin = new Thickness(10),
                    Orientation = StackOrientation.Horizontal
                };

                var titleLabel = new Label
                {
                    Text = (string)((IMarkupExtension)new TranslateExtension { Text = "FEED_FACTORY_UPDATES" }).ProvideValue(null),
                    VerticalTextAlignment = TextAlignment.Center,
                    FontSize = 20,
                    TextColor = GetColorResource("GreenColor")
                };
                headerLayout.Children.Add(titleLabel);

                var addButton = new SfButton
                {
                    Padding = new Thickness(20, 0, 0, 0),
                    BackgroundColor = Color.White,
                    FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(SfButton)),
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    Text = "+",
                    TextColor = GetColorResource("GreenColor"),
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };
                // Bound by name, so the command resolves against whatever BindingContext the
                // header inherits; without a FeedViewModel there, the button does nothing.
                addButton.SetBinding(SfButton.CommandProperty, nameof(FeedViewModel.OpenCloseAddFactoryUpdateCommand));
                headerLayout.Children.Add(addButton);

                return headerLayout;
            });
        }

        private Color GetColorResource(string key)
        {
            // Page-level resources win over application-wide ones with the same key.
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return (Color)value;

            // Fallback indexer throws if the key is absent here too, and the cast throws if the
            // value isn't a Color.
            return (Color)Application.Current.Resources[key];
        }
    }
}
