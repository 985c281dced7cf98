using MIDALIA.Core.Interfaces.Notifications;
using MIDALIA.Core.Misc;
using MIDALIA.Core.ViewModels.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MIDALIA.Forms.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TaskListPage : ContentPage, Core.Interfaces.Utils.IViewResizer
    {
      
    }
}
