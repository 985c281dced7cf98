using MIDALIA.Forms.Classes;
using Xamarin.Forms;

namespace MIDALIA.Forms.Views.Partial
{
    /// <summary>
    /// The tablet's side menu: the app's sections, in the order of the phone's tabs. Its colours
    /// come from the page's style classes.
    /// </summary>
    public class MenuNewControl : StackLayout
    {
        public MenuNewControl()
        {
            Padding = new Thickness(0, 20);
            Spacing = 20;
            foreach (var key in new[] { "SIDEBAR_TITLE_HOME", "CHECKLISTS_SCREEN_TITLE", "SIDEBAR_TITLE_TASKS", "SIDEBAR_TITLE_AUDIT", "SIDEBAR_TITLE_ACTIONS", "SIDEBAR_TITLE_REPORT" })
                Children.Add(new Label { Text = key.Translate(), HorizontalTextAlignment = TextAlignment.Center });
        }
    }
}
