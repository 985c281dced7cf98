using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MIDALIA.Forms.ViewModels.Tasks.Edit;

namespace MIDALIA.Forms.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EditTaskPage : ContentPage
    {
        /// <summary>
        /// The page the editor works for; null while it works for itself.
        /// </summary>
        public Page OwnerPage { get; set; }

        public EditTaskPage()
        {
            // Builds the page from its XAML; named elements stay null until this runs.
            InitializeComponent();

            // Passes this page itself to the view model when OwnerPage is null.
            BindingContext = new EditTaskViewModel(this.OwnerPage ?? this);
        }
    }
}
