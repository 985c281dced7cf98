using MIDALIA.Core.Interfaces.Utils;
using MIDALIA.Core.ViewModels;
using MIDALIA.Forms.Behaviors;
using MIDALIA.Forms.Classes;
using MIDALIA.Forms.Controls.CustomRenderers;
using Syncfusion.SfAutoComplete.XForms;
using Syncfusion.XForms.TextInputLayout;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MIDALIA.Forms.Views.Actions
{
    public partial class ActionNewPage : ContentPage, IViewResizer
    {
        private object LoadResourcePopupContent()
        {
            var container = new StackLayout
            {
                Padding = new Thickness(20d, 0d),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand
            };

            var inputLayout = new SfTextInputLayout
            {
                Hint = (string)((IMarkupExtension)new TranslateExtension { Text = "ACTIONS_RESOURCE_NAME" }).ProvideValue(null),
                ContainerType = ContainerType.Filled,
                OutlineCornerRadius = 5d,
                FocusedColor = FindColor("GreenColor")
            };

            var autoComplete = new CustomAutoCompleteRenderer
            {
                DisplayMemberPath = "Text",
                MultiSelectMode = MultiSelectMode.Delimiter,
                SuggestionBoxPlacement = SuggestionBoxPlacement.Bottom,
                SuggestionMode = SuggestionMode.Contains,
                HeightRequest = Device.RuntimePlatform == Device.iOS ? 20d : 45d
            };
            // These bindings set no Source, so they resolve against the BindingContext inherited
            // from wherever this content is placed. nameof keeps the paths in step with renames on
            // ActionNewViewModel.
            autoComplete.SetBinding(SfAutoComplete.DataSourceProperty, nameof(ActionNewViewModel.Resources));
            autoComplete.SetBinding(SfAutoComplete.TextProperty, nameof(ActionNewViewModel.AutoCompleteText));

            var selectionBehavior = new EventToCommandBehavior();
            // The event name is matched by string, so it must stay exactly "SelectionChanged".
            selectionBehavior.SetValue(EventToCommandBehavior.EventNameProperty, "SelectionChanged");
            selectionBehavior.SetBinding(EventToCommandBehavior.CommandProperty, nameof(ActionNewViewModel.AutoCompleteSelectedCommand));
            autoComplete.Behaviors.Add(selectionBehavior);

            inputLayout.InputView = autoComplete;
            container.Children.Add(inputLayout);

            var resourceList = new StackLayout
            {
                VerticalOptions = LayoutOptions.StartAndExpand
            };
            resourceList.SetBinding(BindableLayout.ItemsSourceProperty, nameof(ActionNewViewModel.PopupResources));
            BindableLayout.SetItemTemplate(resourceList, new DataTemplate(LoadPopupResourceItem));

            // The fixed height makes a long list scroll instead of growing the pop-up.
            var scrollView = new ScrollView
            {
                HeightRequest = 200d,
                Content = resourceList
            };
            container.Children.Add(scrollView);

            return container;
        }

        private Color FindColor(string key)
        {
            // Page-level resources override application ones. A key missing from both makes the
            // application indexer throw, and a non-Color value fails the cast.
            if (Resources != null && Resources.TryGetValue(key, out object value))
                return (Color)value;

            return (Color)Application.Current.Resources[key];
        }
    }
}
