using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MIDALIA.Forms.Controls.ViewCells
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ActionTemplateViewCell : ViewCell
    {
        public ActionTemplateViewCell()
        {
            InitializeComponent();
        }
    }
}
