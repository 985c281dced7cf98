/*
 * Builds the code-behind of a page for creating an action. The XAML layout supplies named
 * controls, and the constructor wires them to view model properties and commands through path-only
 * bindings held in fields. A popup for adding resources gets its header, content and footer from
 * templates built in code; the content offers an autocomplete search over resources and a
 * scrollable list of popup entries. Attached resources, tags and six media slots are shown on the
 * page, and every media slot sends its tap to the same add-media command. Fonts and colours are
 * looked up first in the page's resources and then in the application's.
 */
using Xamarin.Forms;
using MIDALIA.Core.ViewModels;
using MIDALIA.Core.ViewModels.Base;
using MIDALIA.Core.Classes;
using MIDALIA.Core.Models.Actions;
using MIDALIA.Core.Interfaces.Utils;
using System.ComponentModel;
using MIDALIA.Forms.Controls;
using System.Runtime.CompilerServices;
using Xamarin.CommunityToolkit.Markup;
using System.Windows.Input;
using MIDALIA.Forms.Classes;
using Xamarin.CommunityToolkit.ObjectModel;
using MIDALIA.Forms.Behaviors;
using MIDALIA.Forms.Controls.CustomRenderers;
using Syncfusion.SfAutoComplete.XForms;
using Syncfusion.XForms.TextInputLayout;
using Xamarin.Forms.Xaml;
using MIDALIA.Api.Models;
using MIDALIA.Forms.Effects;
using MediaManager;
using Xamarin.Essentials;
using MIDALIA.Forms.Controls.Buttons;
using Syncfusion.XForms.Buttons;

namespace MIDALIA.Forms.Views.Actions
{
    using Models = Core.Models.Actions;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ActionNewPage : ContentPage, IViewResizer
    {
		/// <summary>
		/// These bindings name only a path and no source. Once applied in the constructor, each one
		/// resolves against the binding context that its target control inherits from the page.
		/// </summary>
		private readonly Binding userPopup = new Binding(nameof(ActionNewViewModel.IsUserPopupOpen));

		private readonly Binding userPopupClose = new Binding(nameof(ActionNewViewModel.CloseUserPopupCommand));

		private readonly Binding cancelCommand = new Binding(nameof(BaseViewModel.CancelCommand));

		private readonly Binding title = new Binding(nameof(BaseViewModel.Title));

		private readonly Binding comment = new Binding(nameof(ActionNewViewModel.Comment));

		private readonly Binding actionName = new Binding(nameof(ActionNewViewModel.Description));

		private readonly Binding userOnTapped = new Binding(nameof(ActionNewViewModel.OpenUserPopupCommand));

		private readonly Binding resourceItems = new Binding(nameof(ActionNewViewModel.SelectedResourceNames));

		private readonly Binding chosenUsers = new Binding(nameof(ActionNewViewModel.SelectedResourceNames));

		private readonly Binding dueDate = new Binding(nameof(ActionNewViewModel.DueDate));

		private readonly Binding dateSubmitCommand = new Binding(nameof(ActionNewViewModel.SubmitDueDateCommand));

		/// <summary>
		/// Same path as dueDate, but a separate Binding instance so the label and the date picker
		/// each get their own. The picker's Date binds two-way by default, so a picked date is
		/// written back to DueDate and the label then shows it.
		/// </summary>
		private readonly Binding pickerDate = new Binding(nameof(ActionNewViewModel.DueDate));

		private readonly Binding maxDate = new Binding(nameof(ActionNewViewModel.MaxDate));

		private readonly Binding ultimoSwitchVisible = new Binding(nameof(ActionNewViewModel.IsUltimoSwitchVisible));

		private readonly Binding ultimoSwitchEnabled = new Binding(nameof(ActionNewViewModel.IsUltimoEnabled));

		private readonly Binding tags = new Binding(nameof(ActionNewViewModel.Tags));

		private readonly Binding addMediaCommand = new Binding(nameof(ActionNewViewModel.AddMediaCommand));

		/// <summary>
		/// The path is built with nameof as MediaItem1.IsLocalFile, so the image follows a property
		/// nested inside the slot's media item rather than the item itself.
		/// </summary>
		private readonly Binding fileMedia1 = new Binding($"{nameof(ActionNewViewModel.MediaItem1)}.{nameof(MediaItem.IsLocalFile)}");

		private readonly Binding resourcePicture1 = new Binding($"{nameof(ActionNewViewModel.MediaItem1)}.{nameof(MediaItem.PictureUrl)}");

		private readonly Binding addMediaCommand1 = new Binding(nameof(ActionNewViewModel.AddMediaCommand));

		private readonly Binding fileMedia2 = new Binding($"{nameof(ActionNewViewModel.MediaItem2)}.{nameof(MediaItem.IsLocalFile)}");

		private readonly Binding resourcePicture2 = new Binding($"{nameof(ActionNewViewModel.MediaItem2)}.{nameof(MediaItem.PictureUrl)}");

		private readonly Binding addMediaCommand2 = new Binding(nameof(ActionNewViewModel.AddMediaCommand));

		private readonly Binding fileMedia3 = new Binding($"{nameof(ActionNewViewModel.MediaItem3)}.{nameof(MediaItem.IsLocalFile)}");

		private readonly Binding resourcePicture3 = new Binding($"{nameof(ActionNewViewModel.MediaItem3)}.{nameof(MediaItem.PictureUrl)}");

		private readonly Binding addMediaCommand3 = new Binding(nameof(ActionNewViewModel.AddMediaCommand));

		private readonly Binding fileMedia4 = new Binding($"{nameof(ActionNewViewModel.MediaItem4)}.{nameof(MediaItem.IsLocalFile)}");

		private readonly Binding resourcePicture4 = new Binding($"{nameof(ActionNewViewModel.MediaItem4)}.{nameof(MediaItem.PictureUrl)}");

		private readonly Binding addMediaCommand4 = new Binding(nameof(ActionNewViewModel.AddMediaCommand));

		private readonly Binding fileMedia5 = new Binding($"{nameof(ActionNewViewModel.MediaItem5)}.{nameof(MediaItem.IsLocalFile)}");

		private readonly Binding resourcePicture5 = new Binding($"{nameof(ActionNewViewModel.MediaItem5)}.{nameof(MediaItem.PictureUrl)}");

		/// <summary>
		/// Media slot 6, the submit command and the busy flag are bound by the page as well.
		/// </summary>
		private readonly Binding addMediaCommand5 = new Binding(nameof(ActionNewViewModel.AddMediaCommand));

		private readonly Binding fileMedia6 = new Binding($"{nameof(ActionNewViewModel.MediaItem6)}.{nameof(MediaItem.IsLocalFile)}");

		private readonly Binding resourcePicture6 = new Binding($"{nameof(ActionNewViewModel.MediaItem6)}.{nameof(MediaItem.PictureUrl)}");

		private readonly Binding submitCommand = new Binding(nameof(ActionNewViewModel.SubmitCommand));

		private readonly Binding isBusy = new Binding(nameof(ActionNewViewModel.IsBusy));

        /// <summary>
        /// Parameterless constructor for XAML
        /// </summary>
        public ActionNewPage()
        {
            // Must run first. It creates the XAML controls and assigns the named fields such as
            // UserPopup and SaveButton, which every SetBinding below would otherwise find null.
            InitializeComponent();
            UserPopup.SetBinding(Syncfusion.XForms.PopupLayout.PopupLayout.IsOpenProperty, userPopup);
            // Each time the popup builds its header, a new helper is created with root pointing at
            // this page. This lets the header's font lookup search the page's resources before the
            // application's.
            UserPopup.PopupView.HeaderTemplate = new DataTemplate(() => new AddResourcesHeaderTemplate { root = this }.LoadDataTemplate());
            UserPopup.PopupView.ContentTemplate = new DataTemplate(LoadResourcePopupContent);
            UserPopup.PopupView.FooterTemplate = CreateUserPopupFooterTemplate();
            CancelButton.SetBinding(Button.CommandProperty, cancelCommand);
            TitleLabel.SetBinding(Label.TextProperty, title);
            // Both bindings target the same control: it runs SubmitCommand and has IsLoading set
            // whenever IsBusy is true.
            SaveButton.SetBinding(SfButton.CommandProperty, submitCommand);
            SaveButton.SetBinding(SubmitButton.IsLoadingProperty, isBusy);
            DescriptionEntry.SetBinding(Entry.TextProperty, actionName);
            CommentEditor.SetBinding(Editor.TextProperty, comment);
            UserTap.SetBinding(TapGestureRecognizer.CommandProperty, userOnTapped);
            // Items are the SelectedResourceNames entries. The template set next renders each one
            // by its Text and gives it a remove tap.
            ResourceList.SetBinding(BindableLayout.ItemsSourceProperty, resourceItems);
            BindableLayout.SetItemTemplate(ResourceList, CreateResourceItemTemplate());
            DueDateLabel.SetBinding(Label.TextProperty, dueDate);
            DueDatePicker.SetBinding(DatePicker.DateProperty, pickerDate);
            DueDatePicker.SetBinding(DatePicker.MaximumDateProperty, maxDate);
            TagsList.SetBinding(BindableLayout.ItemsSourceProperty, tags);
            // Each tuple ties one image control and its tap recognizer to that slot's two
            // nested-path bindings and a command binding. Slot six uses the unnumbered
            // addMediaCommand field, and all six command bindings point at the same
            // AddMediaCommand.
            var slots = new[]
            {
                (Media1, AddMedia1, fileMedia1, resourcePicture1, addMediaCommand1),
                (Media2, AddMedia2, fileMedia2, resourcePicture2, addMediaCommand2),
                (Media3, AddMedia3, fileMedia3, resourcePicture3, addMediaCommand3),
                (Media4, AddMedia4, fileMedia4, resourcePicture4, addMediaCommand4),
                (Media5, AddMedia5, fileMedia5, resourcePicture5, addMediaCommand5),
                (Media6, AddMedia6, fileMedia6, resourcePicture6, addMediaCommand)
            };
            foreach (var (image, tap, isLocalFile, picture, command) in slots)
            {
                image.SetBinding(CustomImage.IsLocalFileProperty, isLocalFile);
                image.SetBinding(CustomImage.ImageUrlProperty, picture);
                // No CommandParameter is set, so AddMediaCommand receives the same null parameter
                // whichever slot is tapped.
                tap.SetBinding(TapGestureRecognizer.CommandProperty, command);
            }
        }

        /// <summary>
        /// Header content factory for the user popup. When root is null, only the application's
        /// resources are searched for the font.
        /// </summary>
        private sealed class AddResourcesHeaderTemplate
        {
            internal object[] parentValues;
            internal ActionNewPage root;

            public AddResourcesHeaderTemplate()
            {
            }

            internal object LoadDataTemplate()
            {
                var layout = new StackLayout
                {
                    Padding = new Thickness(20, 8, 20, 0)
                };

                // The text is a translation key, resolved by ProvideValue with no service
                // provider; the result is used as plain label text.
                var title = new TranslateExtension { Text = "CREATE_ACTION_SCREEN_ADD_RESOURCES_BUTTON_TITLE" };

                var label = new Label
                {
                    Text = (string)title.ProvideValue(null),
                    FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                    HorizontalTextAlignment = TextAlignment.Start,
                    VerticalTextAlignment = TextAlignment.Start
                };

                object fontFamily = null;
                // The order of the checks matters. When root is null the page lookup is skipped,
                // and when the page has no RobotoRegular entry the application dictionary is
                // tried. If neither has it, fontFamily stays null and the label keeps the default
                // font.
                if (root == null || !root.Resources.TryGetValue("RobotoRegular", out fontFamily))
                    Application.Current?.Resources.TryGetValue("RobotoRegular", out fontFamily);
                label.FontFamily = fontFamily as string;

                layout.Children.Add(label);
                return layout;
            }
        }

        /// <summary>
        /// Content factory for the user popup. The string-path bindings here carry no source, so
        /// they resolve against whatever binding context the popup content receives.
        /// </summary>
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

            // Items are displayed by their Text property, and several can be chosen with a
            // delimiter between them. Suggestions match text found anywhere within an item. The
            // height is 20 on iOS and 45 on other platforms.
            var autoComplete = new CustomAutoCompleteRenderer
            {
                DisplayMemberPath = "Text",
                MultiSelectMode = MultiSelectMode.Delimiter,
                SuggestionBoxPlacement = SuggestionBoxPlacement.Bottom,
                SuggestionMode = SuggestionMode.Contains,
                HeightRequest = Device.RuntimePlatform == Device.iOS ? 20d : 45d
            };
            autoComplete.SetBinding(SfAutoComplete.DataSourceProperty, nameof(ActionNewViewModel.Resources));
            autoComplete.SetBinding(SfAutoComplete.TextProperty, nameof(ActionNewViewModel.AutoCompleteText));

            // The autocomplete's SelectionChanged event is forwarded to
            // AutoCompleteSelectedCommand through this behavior.
            var selectionBehavior = new EventToCommandBehavior();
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
            BindableLayout.SetItemTemplate(resourceList, CreateResourceSelectionTemplate());

            // The fixed 200-unit height caps the list, so a long PopupResources collection scrolls
            // inside the popup instead of making it taller.
            var scrollView = new ScrollView
            {
                HeightRequest = 200d,
                Content = resourceList
            };
            container.Children.Add(scrollView);

            return container;
        }

        /// <summary>
        /// Looks in the page's dictionary first, then the application's. Unlike GetResource, a key
        /// missing from both throws from the application dictionary's indexer, and a value that is
        /// not a Color throws on the cast.
        /// </summary>
        private Color FindColor(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out object value))
                return (Color)value;

            return (Color)Application.Current.Resources[key];
        }

        /// <summary>
        /// Template for an attached resource: its text and a delete icon that removes it.
        /// </summary>
        private DataTemplate CreateResourceItemTemplate()
        {
            return new DataTemplate(() =>
            {
                var layout = new StackLayout { Orientation = StackOrientation.Horizontal };

                var textLabel = new Label { HorizontalOptions = LayoutOptions.StartAndExpand };
                textLabel.SetBinding(Label.TextProperty, nameof(ResourceModel.Text));
                layout.Children.Add(textLabel);

                var removeLabel = new Label
                {
                    Text = "\uE872",
                    FontFamily = GetResource("MaterialFontFamily") as string,
                    HorizontalOptions = LayoutOptions.End,
                    FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label))
                };

                var removeTap = new TapGestureRecognizer();
                // Inside the template the binding context is the resource item, so the command is
                // reached through the page itself (source: this) and its BindingContext. The "."
                // path on the next line passes the tapped item as the parameter, which tells
                // RemoveResourceCommand which entry to remove.
                removeTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.RemoveResourceCommand", source: this));
                removeTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                removeLabel.GestureRecognizers.Add(removeTap);
                layout.Children.Add(removeLabel);

                return layout;
            });
        }

        /// <summary>
        /// Same page-then-application lookup as FindColor. It returns null when neither dictionary
        /// has the key or there is no current application, which leaves a FontFamily at its
        /// default.
        /// </summary>
        private object GetResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;

            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;

            return null;
        }

        /// <summary>
        /// Null when the binding context is absent or of another type, because of the as-cast.
        /// </summary>
        private ActionNewViewModel ViewModel => BindingContext as ActionNewViewModel;

        /// <summary>
        /// Footer for the user popup. The cancel button runs CloseUserPopupCommand and the submit
        /// button runs SubmitUserPopupCommand, both found by path on the footer's binding context.
        /// </summary>
        private DataTemplate CreateUserPopupFooterTemplate()
        {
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
                submitButton.SetBinding(SfButton.CommandProperty, nameof(ActionNewViewModel.SubmitUserPopupCommand));
                // SubmitButton takes its caption through ButtonText, whereas the cancel button
                // above uses Text.
                submitButton.ButtonText = Translate("BASE_TEXT_ADD");
                footerGrid.Children.Add(submitButton);

                return footerGrid;
            });
        }

        /// <summary>
        /// Resolves a translation key through TranslateExtension with no service provider, the same
        /// way the header and the popup hint do inline.
        /// </summary>
        private static string Translate(string key)
        {
            return (string)((IMarkupExtension)new TranslateExtension { Text = key }).ProvideValue(null);
        }

        /// <summary>
        /// Static, so it cannot see the page's resources: the icon font comes only from the
        /// application dictionary. Each popup entry shows an icon, visible only when its ShowIcon
        /// is true, followed by its Text.
        /// </summary>
        private static DataTemplate CreateResourceSelectionTemplate()
        {
            return new DataTemplate(() =>
            {
                // If the key is missing, materialFont is null, the cast to string yields null and
                // the icon falls back to the default font.
                Application.Current.Resources.TryGetValue("MaterialFontFamily", out var materialFont);
                var materialIcon = new Label { Text = "\uE7FD", VerticalOptions = LayoutOptions.Center, FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)), FontFamily = (string)materialFont };
                materialIcon.SetBinding(IsVisibleProperty, new Binding(nameof(Models.ResourceSelectionModel.ShowIcon)));
                var textLabel = new Label { VerticalOptions = LayoutOptions.Center };
                textLabel.SetBinding(Label.TextProperty, new Binding(nameof(Models.ResourceSelectionModel.Text)));
                return new StackLayout { Children = { materialIcon, textLabel }, Orientation = StackOrientation.Horizontal };
            });
        }
    }
}
