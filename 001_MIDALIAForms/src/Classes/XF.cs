using System.Linq;
using Xamarin.Forms;

namespace MIDALIA.Forms.Classes
{
    public static class XF
    {
        /// <summary>
        /// The content page the user sees: the top modal page, or else the main page, each taken
        /// through its navigation or tabbed page; null when that page is no content page.
        /// </summary>
        public static ContentPage GetSafePage()
        {
            var main = Application.Current?.MainPage;
            var page = main?.Navigation.ModalStack.LastOrDefault() ?? main;
            while (page is IPageContainer<Page> container)
                page = container.CurrentPage;
            return page as ContentPage;
        }
    }
}
