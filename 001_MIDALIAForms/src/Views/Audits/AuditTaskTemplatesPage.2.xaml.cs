using MIDALIA.Api.Models;
using MIDALIA.Forms.ViewModels.Audits;
using MIDALIA.Forms.Views.Localization;
using MIDALIA.Forms.Views.Task;
using Syncfusion.DataSource.Extensions;
using Syncfusion.ListView.XForms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MIDALIA.Forms.Views.Audits
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AuditTaskTemplatesPage : ContentPage
    {
    }
}
