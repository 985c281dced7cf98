using MIDALIA.Core.Interfaces.Utils;
using MIDALIA.Core.Models.Areas;
using Syncfusion.Licensing;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MIDALIA.Forms.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AllTasksPage : ContentPage, IViewResizer
    {
        public AllTasksPage()
        {
            // The license is registered before InitializeComponent so it is in place before the
            // XAML creates any Syncfusion control on this page.
            SyncfusionLicenseProvider.RegisterLicense("YOUR-SYNCFUSION-LICENSE-KEY");
            InitializeComponent();
        }

        #region [ WorkAreaFilterTemplate ]
        /// <summary>
        /// Builds one work-area row with its name and an arrow. Each call returns new views, so
        /// rows never share children. The binding context is expected to be a BasicWorkAreaModel.
        /// </summary>
        object LoadDataTemplate()
        {
            #region StackLayout Construction
            var StackLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
            };

            #region Area Label
            // Both font lookups throw if the resource key is missing or is not an
            // OnPlatform<string>.
            var AreaLabel = new Label
            {
                FontFamily = (OnPlatform<string>)Application.Current.Resources["RobotoLight"],
                Padding = new Thickness(0),
                HorizontalOptions = LayoutOptions.StartAndExpand,
            };
            // OneWay binding: model name changes update the label, and the label never writes
            // back.
            AreaLabel.SetBinding(Label.TextProperty, new Binding(nameof(BasicWorkAreaModel.Name), BindingMode.OneWay));
            AreaLabel.SetValue(Label.TextColorProperty, Color.Black);
            AreaLabel.VerticalOptions = LayoutOptions.CenterAndExpand;
            AreaLabel.VerticalTextAlignment = TextAlignment.Center;
            StackLayout.Children.Add(AreaLabel);
            #endregion

            #region Dropdown Arrow

            // The glyph only renders correctly when the MaterialFontFamily font is loaded.
            var DropdownArrow = new Label
            {
                Margin = new Thickness(0, 0, 10, 0),
                FontFamily = (OnPlatform<string>)Application.Current.Resources["MaterialFontFamily"],
                FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
                HorizontalOptions = LayoutOptions.End,
                Text = "\uE5CA",
                TextColor = Color.White,
                VerticalOptions = LayoutOptions.Center
            };

            StackLayout.Children.Add(DropdownArrow);
            #endregion

            #endregion
            return StackLayout;
        }
        #endregion [ WorkAreaFilterTemplate ]
    }
}
