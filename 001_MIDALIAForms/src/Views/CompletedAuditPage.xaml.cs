/*
 * Code-behind for a page that lists completed audits, giving record rows a taller height when
 * their task has tags and unpinning the list footer when layout is recalculated.
 */
using MIDALIA.Core.Interfaces.Utils;
using MIDALIA.Core.Models.Tasks;
using Syncfusion.ListView.XForms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MIDALIA.Forms.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CompletedAuditPage : ContentPage, IViewResizer
    {
        public CompletedAuditPage()
        {
            InitializeComponent();
        }

        public void RecalculateViewElementsPositions()
        {
            CompletedAuditList.IsStickyFooter = false;
        }

        private void CompletedAuditList_QueryItemSize(object sender, QueryItemSizeEventArgs e)
        {
            if (e.ItemData is TasksTaskModel item && e.ItemType == ItemType.Record)
            {
                // A null Tags list compares as false, so it gets 90 like an empty list.
                e.ItemSize = item.Tags?.Count > 0 ? 150 : 90;
                // Only record rows are sized here; other item types keep the list's default size.
                e.Handled = true;
            }
        }
    }
}
