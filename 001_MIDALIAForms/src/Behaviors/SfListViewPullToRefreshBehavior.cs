/*
 * Attaches to an SfListView and stores the list view and its binding context in fields.
 */
using MIDALIA.Core.ViewModels;
using MIDALIA.Forms.Views;
using Syncfusion.ListView.XForms;
using Xamarin.Forms;

namespace MIDALIA.Forms.Behaviors
{
    public class SfListViewPullToRefreshBehavior : Behavior<SfListView>
    {
        SfListView ListView;
        ChecklistTemplatesViewModel ViewModel;
        double ItemsCount;

        protected override void OnAttachedTo(SfListView listView)
        {
            ListView = listView;
            // Using as yields null when the binding context is not a ChecklistTemplatesViewModel,
            // including when none is set yet.
            ViewModel = ListView.BindingContext as ChecklistTemplatesViewModel;
            base.OnAttachedTo(listView);
        }
    }
}
