using MIDALIA.Core.Models.Steps;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MIDALIA.Forms.Controls.ViewCells
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StepInstructionViewCell : Grid
    {
        public StepInstructionViewCell()
        {
            // Loads the layout from the paired XAML, which is compiled at build time; child views
            // exist only after this call.
            InitializeComponent();
        }
    }
}
