/*
 * Chooses each list item's template from the global list layout setting, not from the item, so
 * every item uses the same template at the time it is laid out.
 */
using MIDALIA.Core.Classes;
using MIDALIA.Core.Enumerations;
using Xamarin.Forms;

namespace MIDALIA.Forms.Classes
{
    public class ListViewLayoutDataTemplateSelector : DataTemplateSelector
    {
        #region Properties

        public DataTemplate GridLayoutTemplate { get; set; }
        public DataTemplate LinearLayoutTemplate { get; set; }

        #endregion

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            return Settings.ListViewLayout == ListViewLayout.Grid ? GridLayoutTemplate : LinearLayoutTemplate;
        }
    }
}
