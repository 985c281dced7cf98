/*
 * Builds the comment editing page entirely in code, with a header, a comment area beside a
 * two-column image grid, a tags section, and cancel and save buttons. Controls bind to properties
 * and commands of the page's binding context. Edit and read-only variants share the same grid
 * cells and swap visibility on EditingEnabled.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Application = Xamarin.Forms.Application;
using NavigationPage = Xamarin.Forms.NavigationPage;
using ScrollView = Xamarin.Forms.ScrollView;
using VisualElement = Xamarin.Forms.VisualElement;
using Xamarin.Forms.Xaml;
using Syncfusion.ListView.XForms;
using Syncfusion.SfBusyIndicator.XForms;
using Syncfusion.XForms.Buttons;
using Syncfusion.XForms.TextInputLayout;
using MIDALIA.Api.Models.Entities;
using MIDALIA.Forms.Classes;
using MIDALIA.Forms.Controls;
using MIDALIA.Forms.Controls.Buttons;

namespace MIDALIA.Forms.Views.Tasks.Comments
{
    /// <summary>
    /// A page that shows task comment editing view
    /// </summary>
    public partial class TaskCommentEditPage : ContentPage
    {
        TaskImageAttachment photo;

        private TaskCommentEditPage Page;
        private RowDefinition commentRow;
        private BoxView background;
        private SfTextInputLayout sfTextInput;
        private Editor entry;
        private SfListView ImagesList;
        private StackLayout Tags;

        public TaskCommentEditPage(TaskImageAttachment photo)
        {
            InitializeComponent();
        }

        public TaskCommentEditPage()
        {
            InitializeComponent();
            // Page is assigned inside InitializeComponent, so this line must follow that call or
            // it would hit a null reference.
            Page.Padding = new Thickness(0, 0, 0, 0);
            ImagesList.ItemTemplate = CreateImageItemTemplate();
        }

        private static T GetResource<T>(string key)
        {
            return (T)Application.Current.Resources[key];
        }

        private static string Translate(string key)
        {
            // Calls the translation markup extension directly from code through IMarkupExtension
            // and returns its value as a string.
            return (string)((IMarkupExtension)new TranslateExtension { Text = key }).ProvideValue(null);
        }

        private void InitializeComponent()
        {
            Page = this;

            On<iOS>().SetUseSafeArea(true);
            On<iOS>().SetPrefersStatusBarHidden(StatusBarHiddenMode.True);
            On<iOS>().SetPreferredStatusBarUpdateAnimation(UIStatusBarAnimation.Fade);
            NavigationPage.SetHasNavigationBar(this, false);
            NavigationPage.SetHasBackButton(this, true);

            var reverseBooleanConverter = GetResource<IValueConverter>("ReverseBooleanConverter");

            // Header
            var backButton = new BackButton
            {
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            Grid.SetColumn(backButton, 0);
            backButton.SetBinding(Button.CommandProperty, "CancelCommand");

            var screenTitleLabel = new Label
            {
                Text = Translate("CREATE_COMMENT_SCREEN_TITLE"),
                StyleClass = new List<string> { "title", "fs-large", "fc-darkgrey" },
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                FontFamily = GetResource<string>("RobotoLight")
            };

            var titleLabel = new Label
            {
                HorizontalOptions = LayoutOptions.Center,
                MaxLines = 2,
                LineBreakMode = LineBreakMode.TailTruncation
            };
            titleLabel.SetBinding(Label.TextProperty, "Title");

            var titleStack = new StackLayout
            {
                Spacing = -5,
                Children = { screenTitleLabel, titleLabel }
            };
            Grid.SetColumn(titleStack, 1);

            var changeLabel = new Label
            {
                Text = Translate("ACTION_DETAIL_CHANGE_BUTTON_TITLE"),
                TextColor = Color.White,
                TextTransform = TextTransform.Uppercase,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center
            };

            var changeButton = new SfButton
            {
                BackgroundColor = GetResource<Color>("GreenColor"),
                CornerRadius = new Thickness(5),
                HeightRequest = 35,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Content = changeLabel
            };
            Grid.SetColumn(changeButton, 2);
            changeButton.SetBinding(SfButton.CommandProperty, "EditCommand");
            changeButton.SetBinding(VisualElement.IsVisibleProperty, "ChangeButtonVisible");

            var header = new Grid
            {
                StyleClass = new List<string> { "header", "bg-white", "m-0", "pr-15" },
                RowSpacing = 0,
                ColumnSpacing = 0,
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(120) },
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = new GridLength(120) }
                },
                Children = { backButton, titleStack, changeButton }
            };
            Grid.SetRow(header, 0);

            // Comment area
            commentRow = new RowDefinition { Height = new GridLength(500) };

            var commentsLabel = new Label
            {
                Text = Translate("CREATE_COMMENT_SCREEN_COMMENTS_LABEL"),
                FontFamily = GetResource<string>("RobotoBold")
            };
            Grid.SetRow(commentsLabel, 0);
            Grid.SetColumn(commentsLabel, 0);
            commentsLabel.SetBinding(VisualElement.IsVisibleProperty, "IsNew");

            var commentDateSpan = new Span();
            commentDateSpan.SetBinding(Span.TextProperty, new Binding("Comment.LocalCommentDate", converter: GetResource<IValueConverter>("DateToStringConverter")));
            var createdBySpan = new Span();
            createdBySpan.SetBinding(Span.TextProperty, "Comment.CreatedBy");

            var commentInfoLabel = new Label
            {
                FontFamily = GetResource<string>("RobotoBold"),
                FormattedText = new FormattedString
                {
                    Spans = { commentDateSpan, new Span { Text = " " }, createdBySpan }
                }
            };
            Grid.SetRow(commentInfoLabel, 0);
            Grid.SetColumn(commentInfoLabel, 0);
            commentInfoLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsNew", converter: reverseBooleanConverter));

            background = new BoxView
            {
                Margin = new Thickness(0, 0, 0, 10),
                VerticalOptions = LayoutOptions.Fill,
                BackgroundColor = Color.White
            };
            Grid.SetRow(background, 1);
            Grid.SetColumn(background, 0);

            sfTextInput = new SfTextInputLayout
            {
                Margin = new Thickness(0, 0, 0, 10),
                FocusedColor = Color.White,
                ContainerType = ContainerType.Filled,
                InputViewPadding = new Thickness(10, 0, 0, 0),
                UnfocusedStrokeWidth = 0,
                BackgroundColor = Color.White,
                OutlineCornerRadius = 0,
                VerticalOptions = LayoutOptions.Fill,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetRow(sfTextInput, 1);
            Grid.SetColumn(sfTextInput, 0);
            sfTextInput.SetBinding(VisualElement.HeightRequestProperty, new Binding("Height", source: sfTextInput));
            sfTextInput.SetBinding(VisualElement.IsVisibleProperty, "EditingEnabled");

            entry = new Editor
            {
                VerticalOptions = LayoutOptions.Fill,
                AutoSize = EditorAutoSizeOption.Disabled,
                Background = new SolidColorBrush(Color.White),
                Placeholder = Translate("CREATE_COMMENT_SCREEN_COMMENTS_PLACEHOLDER"),
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            entry.SetBinding(VisualElement.HeightRequestProperty, new Binding("Height", source: sfTextInput));
            entry.SetBinding(Editor.TextProperty, "CommentText");
            sfTextInput.InputView = entry;

            var commentTextLabel = new Label
            {
                Margin = new Thickness(0, 0, 0, 10),
                FontSize = 18
            };
            commentTextLabel.SetBinding(Label.PaddingProperty, new Binding("Margin", source: entry));
            commentTextLabel.SetBinding(Label.TextProperty, "CommentText");

            var commentTextScroll = new ScrollView
            {
                BackgroundColor = Color.White,
                Content = commentTextLabel
            };
            Grid.SetRow(commentTextScroll, 1);
            Grid.SetColumn(commentTextScroll, 0);
            commentTextScroll.SetBinding(VisualElement.HeightRequestProperty, new Binding("Height", source: sfTextInput));
            commentTextScroll.SetBinding(VisualElement.IsVisibleProperty, new Binding("EditingEnabled", converter: reverseBooleanConverter));

            ImagesList = new SfListView
            {
                ItemSize = 120,
                ItemSpacing = new Thickness(0, 0, 20, 20),
                LayoutManager = new GridLayout { SpanCount = 2 },
                ItemTemplate = CreateImageItemTemplate()
            };
            Grid.SetRow(ImagesList, 1);
            Grid.SetColumn(ImagesList, 1);
            ImagesList.SetBinding(VisualElement.HeightRequestProperty, new Binding("Height", source: sfTextInput));
            ImagesList.SetBinding(SfListView.ItemsSourceProperty, "MediaElements");

            var contentGrid = new Grid
            {
                Padding = new Thickness(50, 20, 20, 0),
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                ColumnSpacing = 40,
                RowSpacing = 0,
                RowDefinitions =
                {
                    new RowDefinition { Height = new GridLength(25) },
                    commentRow
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = new GridLength(290) }
                },
                Children = { commentsLabel, commentInfoLabel, background, sfTextInput, commentTextScroll, ImagesList }
            };

            // Tags
            var tagsTitleLabel = new Label
            {
                Text = Translate("BASE_TEXT_TAGS"),
                FontFamily = GetResource<string>("RobotoBold")
            };

            var tagList = new TagList();
            tagList.SetBinding(BindableLayout.ItemsSourceProperty, "Comment.Tags");

            var readOnlyTags = new StackLayout
            {
                Children = { tagsTitleLabel, tagList }
            };
            readOnlyTags.SetBinding(VisualElement.IsVisibleProperty, new Binding("EditingEnabled", converter: reverseBooleanConverter));

            var tagsControl = new TagsControl
            {
                VerticalOptions = LayoutOptions.Start
            };
            tagsControl.SetBinding(TagsControl.TagListProperty, "AllTags");
            tagsControl.SetBinding(VisualElement.IsVisibleProperty, "EditingEnabled");

            Tags = new StackLayout
            {
                Margin = new Thickness(50, 20, 10, 0),
                IsVisible = false,
                Children = { readOnlyTags, tagsControl }
            };
            // Hidden until there are tags to choose from.
            Tags.SetBinding(VisualElement.IsVisibleProperty, new Binding("AllTags", converter: GetResource<IValueConverter>("ListCountToBooleanConverter")));

            // Buttons
            var cancelButton = new Button
            {
                VerticalOptions = LayoutOptions.End,
                BackgroundColor = Color.Transparent,
                BorderColor = GetResource<Color>("RedColor"),
                TextColor = GetResource<Color>("RedColor"),
                Text = Translate("BASE_TEXT_CANCEL"),
                BorderWidth = 3,
                CornerRadius = 5,
                WidthRequest = 150,
                HorizontalOptions = LayoutOptions.End
            };
            Grid.SetColumn(cancelButton, 0);
            cancelButton.SetBinding(Button.CommandProperty, "CancelCommand");

            var savingIndicator = new SfBusyIndicator
            {
                AnimationType = AnimationTypes.CircularMaterial,
                TextColor = Color.White,
                Opacity = 0.8,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            savingIndicator.SetBinding(SfBusyIndicator.IsBusyProperty, "IsBusySaving");

            var saveLabel = new Label
            {
                Text = Translate("EDIT_SCREEN_SAVE_BUTTON_TITLE"),
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                TextColor = Color.White,
                TextTransform = TextTransform.Uppercase
            };
            saveLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsBusySaving", converter: reverseBooleanConverter));

            var saveButton = new SfButton
            {
                WidthRequest = 150,
                CornerRadius = new Thickness(5),
                BorderWidth = 3,
                BorderColor = GetResource<Color>("GreenColor"),
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.End,
                BackgroundColor = GetResource<Color>("GreenColor"),
                HeightRequest = 48,
                Content = new Grid
                {
                    Children = { savingIndicator, saveLabel }
                }
            };
            Grid.SetColumn(saveButton, 1);
            saveButton.SetBinding(SfButton.CommandProperty, "SubmitCommand");

            var buttonsGrid = new Grid
            {
                Margin = new Thickness(0, 0, 0, 20),
                ColumnSpacing = 30,
                VerticalOptions = LayoutOptions.FillAndExpand,
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(50, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(50, GridUnitType.Star) }
                },
                Children = { cancelButton, saveButton }
            };
            buttonsGrid.SetBinding(VisualElement.IsVisibleProperty, "EditingEnabled");

            // Body
            var body = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Children = { contentGrid, Tags, buttonsGrid }
            };

            var bodyScroll = new ScrollView
            {
                Content = body
            };
            Grid.SetRow(bodyScroll, 1);

            var rootGrid = new Grid
            {
                BackgroundColor = GetResource<Color>("BackgroundColor"),
                RowSpacing = 0,
                RowDefinitions =
                {
                    new RowDefinition { Height = new GridLength(80) },
                    new RowDefinition { Height = GridLength.Star }
                },
                Children = { header, bodyScroll }
            };

            Content = rootGrid;
        }

        private DataTemplate CreateImageItemTemplate()
        {
            return new DataTemplate(() =>
            {
                var imageInput = new ImageInput();
                imageInput.SetBinding(ImageInput.CurrentMediaItemProperty, new Binding("."));
                // Each item's binding context is its own media element, so the command and the
                // overlay flag are reached through the page's binding context instead.
                imageInput.SetBinding(ImageInput.CommandProperty, new Binding("BindingContext.ChangeMediaItemCommand", source: Page));
                imageInput.SetBinding(ImageInput.ShowMediaOverlayProperty, new Binding("BindingContext.EditingEnabled", source: Page));
                return imageInput;
            });
        }
    }
}
