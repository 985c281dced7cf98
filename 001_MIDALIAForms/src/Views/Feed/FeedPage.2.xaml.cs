using MIDALIA.Core.Classes;
using MIDALIA.Core.Models.Feed;
using MIDALIA.Core.ViewModels.Feed;
using Xamarin.Forms;

namespace MIDALIA.Forms.Views.Feed
{
    /// <summary>
    /// FeedPage is the content page for the feed browser, which presents the feed information in a nice browseable format.
    /// </summary>
    public partial class FeedPage : ContentPage
    {
    }
}
