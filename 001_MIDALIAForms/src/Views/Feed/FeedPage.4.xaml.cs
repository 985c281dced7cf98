using System;
using System.Threading.Tasks;
using MIDALIA.Api.Models.Enumerations;
using MIDALIA.Core.Models.Feed;
using MIDALIA.Core.ViewModels.Feed;
using MIDALIA.Forms.Classes;
using MIDALIA.Forms.Controls.Popups;
using MIDALIA.Forms.Controls.ViewCells.Feed;
using MIDALIA.Forms.Interfaces;
using Syncfusion.XForms.PopupLayout;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace MIDALIA.Forms.Views.Feed
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [XamlFilePath("Views/Feed/FeedPage.xaml")]
    public partial class FeedPage : ContentPage
    {
        public FeedPage()
        {
            InitializeComponent();

            // Keeps the content inside the iOS safe area.
            On<iOS>().SetUseSafeArea(true);

            FeedListView.DataTemplate = new DataTemplate(() =>
            {
                var viewCell = new MessageViewCell();
                // Each command binds through the page's BindingContext, not the cell's, because a
                // cell's own context is its feed item; the commands live on the page view model.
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
        }

        private async Task ShowPopup(IPopup popup)
        {
            var page = XF.GetSafePage();

            if (page == null) return;
            if (popup == null) return;

            // Caps the popup at 90% of the page height, so a tall request still fits the screen:
            // on an 800-high page a 900 request becomes 720, while a 500 request stays 500.
            var boundedHeight = page.Height * 0.9;
            var height = Math.Min(boundedHeight, popup.CustomHeightRequest);
            (popup as VisualElement).HeightRequest = height;

            // When the page's root content is a PopupLayout, the popup is attached to it before
            // showing; otherwise the popup's existing PopupLayout is shown as it is.
            if ((page.Content as PopupLayout) != null)
                popup.PopupLayout = (PopupLayout)page.Content;
            popup.PopupLayout.Show();

            var feedViewModel = BindingContext as FeedViewModel;
            if (feedViewModel == null) return;

            // Runs after Show so the view model checks navigation while the popup is open as a
            // modal.
            await feedViewModel.CheckSafeNavigationAsync(NavigationTypes.Modal);
        }

        #region Event Handlers

        private async void FeedPage_OnAppearing(object sender, EventArgs e)
        {
            var feedViewModel = (FeedViewModel)BindingContext;
            if (feedViewModel == null) return;

            // Loads the feed only while the list is empty, so coming back to the page keeps the
            // items already loaded instead of fetching them again.
            if (feedViewModel.FeedList.Count == 0)
                await feedViewModel.PopulateListAsync(false);
        }

        #endregion Event Handlers
    }
}
