/*
 * Builds the feed screen entirely in code: an auto-height stats row on top, the list of factory
 * update messages on the left, details of the selected message in an auto-width column beside it,
 * and four popups laid over the whole grid. Every view binds by path to the page's BindingContext,
 * so the view model supplies the data, the commands and the flags that open each popup. The
 * constructor must call InitializeComponent before it sets the list's item template, because that
 * call creates MainFeedListView. When the page appears it asks the view model to fill the feed if
 * the list is empty.
 */
using System;
using MIDALIA.Forms.Resources;
using Syncfusion.ListView.XForms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Syncfusion.XForms.PopupLayout;
using MIDALIA.Core.Classes;
using MIDALIA.Core.Models.Feed;
using MIDALIA.Core.ViewModels.Feed;
using MIDALIA.Core.Interfaces;
using MIDALIA.Core.Models;
using MIDALIA.Core.ViewModels;
using MIDALIA.Forms.Classes;
using MIDALIA.Forms.Controls.Popups;
using Syncfusion.XForms.Buttons;
using static MIDALIA.Core.ConstCore;
using System.Threading.Tasks;
using MIDALIA.Api.Models.Enumerations;
using MIDALIA.Forms.Controls.ViewCells.Feed;
using MIDALIA.Forms.Interfaces;
using static Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page;
using iOS = Xamarin.Forms.PlatformConfiguration.iOS;

namespace MIDALIA.Forms.Views.Feed
{
    /// <summary>
    /// FeedPage is the content page for the feed browser, which presents the feed information in a nice browseable format.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [XamlFilePath("Views/Feed/FeedPage.xaml")]
    public partial class FeedPage : ContentPage
    {
        /// <summary>
        /// Refers to the page itself and serves as the binding source for list cells, so that they
        /// can reach the page's BindingContext and not only their own message item.
        /// </summary>
        private ContentPage Page;
        /// <summary>
        /// Auto-width second grid column that holds the selected item view; the list takes the
        /// remaining star width.
        /// </summary>
        private ColumnDefinition MenuColumn;
        /// <summary>
        /// Auto-height first grid row that holds the stats view; the list fills the star-height row
        /// below it.
        /// </summary>
        private RowDefinition firstRow;
        private SfListView MainFeedListView;

        public FeedPage()
        {
            // Registered before InitializeComponent creates any Syncfusion control.
            Syncfusion.Licensing.SyncfusionLicenseProvider.RegisterLicense(Licenses.SyncFusion);

            InitializeComponent();

            // Only affects iOS, where it keeps content inside the safe area.
            On<iOS>().SetUseSafeArea(true);

            // Each cell binds "BindingContext.X" with the page as its source, so the commands come
            // from the page's view model while the cell's own BindingContext stays its message
            // item.
            MainFeedListView.ItemTemplate = new DataTemplate(() =>
            {
                var viewCell = new MessageViewCell();
                viewCell.SetBinding(MessageViewCell.LikeCommandProperty, new Binding("BindingContext.LikeCommand", source: Page));
                viewCell.SetBinding(MessageViewCell.CommentsCommandProperty, new Binding("BindingContext.CommentsCommand", source: Page));
                viewCell.SetBinding(MessageViewCell.AddCommentCommandProperty, new Binding("BindingContext.OpenCloseAddCommentPopupCommand", source: Page));
                viewCell.SetBinding(MessageViewCell.DeleteCommentCommandProperty, new Binding("BindingContext.OpenCloseDeleteCommentPopupCommand", source: Page));
                viewCell.SetBinding(MessageViewCell.EditCommentCommandProperty, new Binding("BindingContext.EditItemCommand", source: Page));
                viewCell.SetBinding(MessageViewCell.EditDeleteItemCommandProperty, new Binding("BindingContext.OpenCloseEditDeletePopupCommand", source: Page));
                viewCell.SetBinding(MessageViewCell.SwipeStartedCommandProperty, new Binding("BindingContext.SwipeStartedCommand", source: Page));
                viewCell.SetBinding(MessageViewCell.LikedUsersCommandProperty, new Binding("BindingContext.OpenCloseLikedUsersCommand", source: Page));

                return viewCell;
            });
            // The handler is attached only after the template is set, so loading the feed always
            // finds a configured list.
            Appearing += FeedPage_OnAppearing;
        }

        /// <summary>
        /// Builds the grid with two columns (star, auto) and two rows (auto, star). The list's
        /// SelectedItem binds two-way to SelectedFactoryUpdate, and the selected item view reads
        /// the same property. The popups are added last, at cell 0,0 spanning both rows and
        /// columns, so they cover everything added earlier.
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
            MainFeedListView.HeaderTemplate = CreateFactoryUpdatesHeaderTemplate();
            grid.Children.Add(MainFeedListView, 0, 1);

            grid.Children.Add(CreateSelectedItemView(), 1, 1);

            AddPopup(grid, CreatePopup("IsAddCommentPopupOpen", () =>
            {
                // The title and text of the new or changed post or comment.
                var title = new Entry();
                title.SetBinding(Entry.TextProperty, "NewItem.Title");
                var text = new Editor();
                text.SetBinding(Editor.TextProperty, "NewItem.Description");
                return new StackLayout { Children = { title, text, CreateButton("Send", "SubmitNewCommentCommand", "NewItem") } };
            }));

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
                likedUsersListView.ItemTemplate = new DataTemplate(() =>
                {
                    var name = new Label();
                    name.SetBinding(Label.TextProperty, "FullName");
                    return name;
                });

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

        /// <summary>
        /// Three labels in one horizontal row, showing the post, comment and like totals from
        /// MyEzFeedStats.
        /// </summary>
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

        /// <summary>
        /// Every path starts at SelectedFactoryUpdate, so this view follows whatever the list
        /// selects through its two-way binding.
        /// </summary>
        private static View CreateSelectedItemView()
        {
            var avatarImage = new Image { WidthRequest = 40, HeightRequest = 40 };
            avatarImage.SetBinding(Image.SourceProperty, "SelectedFactoryUpdate.AvatarUrl");

            var usernameLabel = new Label();
            usernameLabel.SetBinding(Label.TextProperty, "SelectedFactoryUpdate.Username");

            var dateLabel = new Label();
            dateLabel.SetBinding(Label.TextProperty, "SelectedFactoryUpdate.ItemLocalDate");

            var optionsButton = CreateButton("...", "OpenCloseEditDeletePopupCommand", "SelectedFactoryUpdate");
            // The options button, which passes the selected update to the edit/delete popup
            // command, shows only while CanModifyPost is true.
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

        /// <summary>
        /// CommandParameter is bound only when a path is given; otherwise it is left unset.
        /// </summary>
        private static Button CreateButton(string text, string commandPath, string commandParameterPath = null)
        {
            var button = new Button { Text = text };
            button.SetBinding(Button.CommandProperty, commandPath);

            if (commandParameterPath != null)
            {
                button.SetBinding(Button.CommandParameterProperty, commandParameterPath);
            }

            return button;
        }

        /// <summary>
        /// IsOpen binds two-way, so a popup that closes itself writes false back to the view model
        /// flag. The header and footer are hidden, and each time the template builds content it
        /// calls createContent again, which gives a fresh view.
        /// </summary>
        private static SfPopupLayout CreatePopup(string isOpenPath, Func<View> createContent)
        {
            var popup = new SfPopupLayout();
            popup.SetBinding(SfPopupLayout.IsOpenProperty, isOpenPath, BindingMode.TwoWay);
            popup.PopupView.ShowHeader = false;
            popup.PopupView.ShowFooter = false;
            popup.PopupView.ContentTemplate = new DataTemplate(() => createContent());

            return popup;
        }

        /// <summary>
        /// Spans the full 2x2 grid so the popup layer covers the stats row, the list and the detail
        /// column.
        /// </summary>
        private static void AddPopup(Grid grid, SfPopupLayout popup)
        {
            grid.Children.Add(popup, 0, 0);
            Grid.SetColumnSpan(popup, 2);
            Grid.SetRowSpan(popup, 2);
        }

        /// <summary>
        /// The title is translated by calling TranslateExtension directly with a null service
        /// provider. The plus button's path uses nameof, so renaming the command keeps the binding
        /// in step.
        /// </summary>
        private DataTemplate CreateFactoryUpdatesHeaderTemplate()
        {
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
                addButton.SetBinding(SfButton.CommandProperty, nameof(FeedViewModel.OpenCloseAddFactoryUpdateCommand));
                headerLayout.Children.Add(addButton);

                return headerLayout;
            });
        }

        /// <summary>
        /// Looks in the page's resources first and falls back to the application's resources; the
        /// value found must be a Color.
        /// </summary>
        private Color GetColorResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return (Color)value;

            return (Color)Application.Current.Resources[key];
        }

        /// <summary>
        /// Does nothing when there is no safe page or no popup, and notifies the view model only
        /// after the popup is shown.
        /// </summary>
        private async Task ShowPopup(IPopup popup)
        {
            var page = XF.GetSafePage();

            if (page == null) return;
            if (popup == null) return;

            // Caps the height at 90% of the page: a page 800 high gives 720, so a request of 900
            // becomes 720 while a request of 500 stays 500.
            var boundedHeight = page.Height * 0.9;
            var height = Math.Min(boundedHeight, popup.CustomHeightRequest);
            (popup as VisualElement).HeightRequest = height;

            // Uses the page content as the popup layout only when it is a PopupLayout; otherwise
            // the popup keeps the layout it already had.
            if ((page.Content as PopupLayout) != null)
                popup.PopupLayout = (PopupLayout)page.Content;
            popup.PopupLayout.Show();

            var feedViewModel = BindingContext as FeedViewModel;
            if (feedViewModel == null) return;

            await feedViewModel.CheckSafeNavigationAsync(NavigationTypes.Modal);
        }

        #region Event Handlers

        /// <summary>
        /// Loads only when FeedList is empty, so returning to the page keeps the existing feed
        /// instead of reloading it.
        /// </summary>
        private async void FeedPage_OnAppearing(object sender, EventArgs e)
        {
            var feedViewModel = (FeedViewModel)BindingContext;
            if (feedViewModel == null) return;

            if (feedViewModel.FeedList.Count == 0)
                await feedViewModel.PopulateListAsync(false);
        }

        #endregion Event Handlers

        /// <summary>
        /// Creates a new FactoryUpdatesViewCell on every call.
        /// </summary>
        object LoadDataTemplate ()
        {
            var root = new MIDALIA.Forms.Controls.ViewCells.Feed.FactoryUpdatesViewCell ();
            return root;
        }
    }
}
