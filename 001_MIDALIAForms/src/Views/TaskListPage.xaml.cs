using MIDALIA.Core.Interfaces.Utils;
using MIDALIA.Forms.Nodes.Tasks;
using MIDALIA.Forms.Styles.CustomControls;
using MIDALIA.Forms.ViewModels.Tasks;
using MIDALIA.Core.Classes.Tasks;
using MIDALIA.Core.Constants;
using Syncfusion.SfPullToRefresh.XForms;
using System.Drawing;
using Syncfusion.ListView.XForms;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using FormsSize = Xamarin.Forms.Size;
using Color = Xamarin.Forms.Color;
using Syncfusion.Data;

namespace MIDALIA.Forms.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TaskListPage : ContentPage, IViewResizer
    {
        

        public TaskListPage()
        {
            // FilterControl is created here from the XAML, so RecalculateViewElementsPositions
            // must not run before this.
            InitializeComponent();
        }

        public void RecalculateViewElementsPositions()
        {
            // Clears all four sides.
            FilterControl.Padding = new Thickness(0);
            // Expand lets the filter bar claim spare vertical space so centring has room to act.
            FilterControl.VerticalOptions = LayoutOptions.CenterAndExpand;
        }
    }
}
