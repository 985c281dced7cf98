using System;
using MIDALIA.Forms.Resources;
using Syncfusion.ListView.XForms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Syncfusion.XForms.PopupLayout;

namespace MIDALIA.Forms.Views.Feed
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FeedPage : ContentPage
    {
        private ContentPage Page;
        private ColumnDefinition MenuColumn;
        private RowDefinition firstRow;
        private SfListView MainFeedListView;

        public FeedPage()
        {
            // Must run before InitializeComponent, which creates the SfListView and SfPopupLayout
            // controls.
            Syncfusion.Licensing.SyncfusionLicenseProvider.RegisterLicense(Licenses.SyncFusion);

            InitializeComponent();
        }

        /// <summary>
        /// Column 0 stretches to hold the feed. The Auto column fits the selected-post view, and
        /// the Auto row fits the stats bar.
        /// </summary>
        private void InitializeComponent()
        {
            Page = this;

            MenuColumn = new ColumnDefinition { Width = GridLength.Auto };
            firstRow = new RowDefinition { Height = GridLength.Auto };

            var grid = new Grid();
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            grid.ColumnDefinitions.Add(MenuColumn);
            grid.RowDefinitions.Add(firstRow);
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            var statsView = CreateStatsView();
            grid.Children.Add(statsView, 0, 0);
            Grid.SetColumnSpan(statsView, 2);

            MainFeedListView = new SfListView();
            MainFeedListView.SetBinding(SfListView.SelectedItemProperty, "SelectedFactoryUpdate", BindingMode.TwoWay);
            MainFeedListView.SetBinding(SfListView.ItemsSourceProperty, "FactoryUpdateMessages");
            grid.Children.Add(MainFeedListView, 0, 1);

            grid.Children.Add(CreateSelectedItemView(), 1, 1);

            AddPopup(grid, CreatePopup("IsAddCommentPopupOpen", () =>
                CreateButton("Send", "SubmitNewCommentCommand", "NewItem")));

            AddPopup(grid, CreatePopup("IsConfirmationPopupOpen", () => new StackLayout
            {
                Children =
                {
                    CreateButton("Delete", "DeleteCommentCommand"),
                    CreateButton("Cancel", "OpenCloseConfirmationPopupCommand")
                }
            }));

            AddPopup(grid, CreatePopup("IsEditDeletePopupOpen", () => new StackLayout
            {
                Children =
                {
                    CreateButton("Delete", "OpenCloseDeleteCommentPopupCommand"),
                    CreateButton("Edit", "EditItemCommand")
                }
            }));

            AddPopup(grid, CreatePopup("IsLikedUserPopupOpen", () =>
            {
                var likedUsersListView = new SfListView();
                likedUsersListView.SetBinding(SfListView.ItemsSourceProperty, "LikedUsers");

                return new StackLayout
                {
                    Children =
                    {
                        likedUsersListView,
                        CreateButton("Close", "CancelCommand", "SelectedFactoryUpdate")
                    }
                };
            }));

            Content = grid;
        }

        private static View CreateStatsView()
        {
            var postsLabel = new Label();
            postsLabel.SetBinding(Label.TextProperty, "MyEzFeedStats.MyPostsTotal");

            var commentsLabel = new Label();
            commentsLabel.SetBinding(Label.TextProperty, "MyEzFeedStats.MyCommentsTotal");

            var likesLabel = new Label();
            likesLabel.SetBinding(Label.TextProperty, "MyEzFeedStats.MyLikesTotal");

            return new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Children = { postsLabel, commentsLabel, likesLabel }
            };
        }

        private static View CreateSelectedItemView()
        {
            var avatarImage = new Image { WidthRequest = 40, HeightRequest = 40 };
            avatarImage.SetBinding(Image.SourceProperty, "SelectedFactoryUpdate.AvatarUrl");

            var usernameLabel = new Label();
            usernameLabel.SetBinding(Label.TextProperty, "SelectedFactoryUpdate.Username");

            var dateLabel = new Label();
            dateLabel.SetBinding(Label.TextProperty, "SelectedFactoryUpdate.ItemLocalDate");

            var optionsButton = CreateButton("...", "OpenCloseEditDeletePopupCommand", "SelectedFactoryUpdate");
            // The options button is shown only when the selected post's CanModifyPost is true.
            optionsButton.SetBinding(VisualElement.IsVisibleProperty, "SelectedFactoryUpdate.CanModifyPost");

            var titleLabel = new Label { FontAttributes = FontAttributes.Bold };
            titleLabel.SetBinding(Label.TextProperty, "SelectedFactoryUpdate.Title");

            var descriptionLabel = new Label();
            descriptionLabel.SetBinding(Label.TextProperty, "SelectedFactoryUpdate.Description");

            return new StackLayout
            {
                Children =
                {
                    new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        Children = { avatarImage, usernameLabel, dateLabel, optionsButton }
                    },
                    titleLabel,
                    descriptionLabel
                }
            };
        }

        private static Button CreateButton(string text, string commandPath, string commandParameterPath = null)
        {
            var button = new Button { Text = text };
            button.SetBinding(Button.CommandProperty, commandPath);

            // Without a parameter path the binding is skipped, so CommandParameter stays null.
            if (commandParameterPath != null)
            {
                button.SetBinding(Button.CommandParameterProperty, commandParameterPath);
            }

            return button;
        }

        private static SfPopupLayout CreatePopup(string isOpenPath, Func<View> createContent)
        {
            var popup = new SfPopupLayout();
            // TwoWay so that when the control closes a popup itself, the bound flag is set back to
            // false.
            popup.SetBinding(SfPopupLayout.IsOpenProperty, isOpenPath, BindingMode.TwoWay);
            popup.PopupView.ShowHeader = false;
            popup.PopupView.ShowFooter = false;
            // The factory runs each time the template is built, so every instance gets its own
            // views.
            popup.PopupView.ContentTemplate = new DataTemplate(() => createContent());

            return popup;
        }

        private static void AddPopup(Grid grid, SfPopupLayout popup)
        {
            // Each popup covers both rows and both columns. Popups are added after the list and
            // the detail view, so they sit above them in the grid.
            grid.Children.Add(popup, 0, 0);
            Grid.SetColumnSpan(popup, 2);
            Grid.SetRowSpan(popup, 2);
        }
    }
}
