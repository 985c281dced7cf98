using MIDALIA.Core.Interfaces.Utils;
using MIDALIA.Core.ViewModels;
using MIDALIA.Forms.Classes;
using MIDALIA.Forms.Controls.Buttons;
using MIDALIA.Forms.Services.Navigation;
using Syncfusion.XForms.Buttons;
using Xamarin.CommunityToolkit.Markup;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MIDALIA.Forms.Views.Actions
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ActionNewPage : ContentPage, IViewResizer
    {
        private ActionNewViewModel ViewModel => BindingContext as ActionNewViewModel;

        /// <summary>
        /// Cancel sits in column 0 and Add in column 1.
        /// </summary>
        private DataTemplate CreateUserPopupFooterTemplate()
        {
            // The factory runs each time the popup inflates the footer, so every use gets fresh
            // button instances rather than sharing one visual tree.
            return new DataTemplate(() =>
            {
                var footerGrid = new Grid
                {
                    Padding = new Thickness(20),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.EndAndExpand,
                    HeightRequest = 80,
                    ColumnSpacing = 30
                };

                var cancelButton = new CancelButton();
                Grid.SetColumn(cancelButton, 0);
                cancelButton.HorizontalOptions = LayoutOptions.FillAndExpand;
                cancelButton.Text = Translate("BASE_TEXT_CANCEL");
                cancelButton.SetBinding(Button.CommandProperty, nameof(ActionNewViewModel.CloseUserPopupCommand));
                footerGrid.Children.Add(cancelButton);

                var submitButton = new SubmitButton();
                Grid.SetColumn(submitButton, 1);
                submitButton.HorizontalOptions = LayoutOptions.FillAndExpand;
                // SubmitButton binds through SfButton.CommandProperty, not Button.CommandProperty,
                // and sets ButtonText instead of Text; the bindings resolve against the footer's
                // inherited binding context.
                submitButton.SetBinding(SfButton.CommandProperty, nameof(ActionNewViewModel.SubmitUserPopupCommand));
                submitButton.ButtonText = Translate("BASE_TEXT_ADD");
                footerGrid.Children.Add(submitButton);

                return footerGrid;
            });
        }

        private static string Translate(string key)
        {
            // ProvideValue is called with a null service provider, so the translation is resolved
            // once when the footer is built and does not follow later language changes.
            return (string)((IMarkupExtension)new TranslateExtension { Text = key }).ProvideValue(null);
        }
    }
}
