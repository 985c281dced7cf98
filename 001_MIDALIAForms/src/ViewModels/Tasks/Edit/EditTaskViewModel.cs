using Xamarin.Forms;

namespace MIDALIA.Forms.ViewModels.Tasks.Edit
{
    /// <summary>
    /// The view model of the task editor; OwnerPage is the page it edits for.
    /// </summary>
    public class EditTaskViewModel
    {
        public EditTaskViewModel(Page ownerPage)
        {
            OwnerPage = ownerPage;
        }

        public Page OwnerPage { get; }
    }
}
