using MIDALIA.Forms.ViewModels.Tasks.Edit;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MIDALIA.Forms.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class EditTaskPage : ContentPage
    {
        public EditTaskPage()
        {
            InitializeComponent();

            // Passes this page itself to the view model when OwnerPage is null.
            BindingContext = new EditTaskViewModel(this.OwnerPage ?? this);
        }
    }
}
