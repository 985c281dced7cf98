using Autofac;
using MIDALIA.Core.Views.TaskProperties;
using MIDALIA.Forms.Classes;
using MIDALIA.Forms.Controls;
using Syncfusion.ListView.XForms;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using static Syncfusion.XForms.PopupLayout.PopupLayout;
using DynamicResource = MIDALIA.Forms.Classes.DynamicResource;
using PopupView = Syncfusion.XForms.PopupLayout.PopupView;

namespace MIDALIA.Forms.Controls.TaskProperties
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TaskPropertyPopupView : PopupView
    {
        private sealed class ButtonBarTemplateLoader
        {
            /// <summary>
            /// Returns a new layout on every call, so each popup gets its own buttons and bindings.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var layout = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.EndAndExpand,
                    Padding = new Thickness(20, 20, 20, 20),
                    HeightRequest = 80,
                    Spacing = 30
                };

                // A fresh name scope per generated layout keeps "closeButton" unique within each
                // instance, so loading the template more than once does not register the same name
                // twice in one scope.
                var nameScope = new NameScope();
                NameScope.SetNameScope(layout, nameScope);

                var closeButton = new Button()
                {
                    BackgroundColor = Color.Transparent,
                    BorderColor = DynamicResource.RedColor,
                    TextColor = DynamicResource.RedColor,
                    FontFamily = (OnPlatform<string>)Application.Current.Resources["RobotoRegular"],
                    Text = "BASE_TEXT_CANCEL".Translate(),
                    BorderWidth = 3,
                    CornerRadius = 5,
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };
                ((INameScope)nameScope).RegisterName("closeButton", closeButton);
                // StyleId is filled with the registered name only when nothing else has set it.
                if (closeButton.StyleId == null)
                    closeButton.StyleId = "closeButton";
                // The command path is resolved against the button's BindingContext, inherited from
                // the popup's data context, so that context must expose ClosePopupCommand; if it
                // does not, the binding stays unresolved and the button does nothing.
                closeButton.SetBinding(Button.CommandProperty, "ClosePopupCommand");
                layout.Children.Add(closeButton);

                var confirmButton = new Button()
                {
                    BackgroundColor = DynamicResource.GreenColor,
                    BorderColor = DynamicResource.GreenColor,
                    TextColor = Color.White,
                    FontFamily = (OnPlatform<string>)Application.Current.Resources["RobotoRegular"],
                    CornerRadius = 5,

                    Text = "EDIT_SCREEN_SAVE_BUTTON_TITLE".Translate(),
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };
                // Like the close button, this depends on the inherited data context exposing
                // SubmitPopupCommand.
                confirmButton.SetBinding(Button.CommandProperty, "SubmitPopupCommand");
                layout.Children.Add(confirmButton);

                return layout;
            }
        }
    }
}
