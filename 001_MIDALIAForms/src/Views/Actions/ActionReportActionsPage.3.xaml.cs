#nullable disable
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MIDALIA.Forms.Views.Actions;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class ActionReportActionsPage : ContentPage
{
}
