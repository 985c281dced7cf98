using Xamarin.Forms;

namespace MIDALIA.Forms.Views.Feed
{
    public partial class FeedPage : ContentPage
    {
        /// <summary>
        /// Returns a new cell on every call, so no instance is shared.
        /// </summary>
        object LoadDataTemplate ()
        {
            var root = new MIDALIA.Forms.Controls.ViewCells.Feed.FactoryUpdatesViewCell ();
            return root;
        }
    }
}
