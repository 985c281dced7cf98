using MIDALIA.Api.Models;
using MIDALIA.Core.Constants;
using MIDALIA.Core.Helpers;
using MIDALIA.Core.Interfaces.Utils;
using MIDALIA.Core.Models;
using MIDALIA.Core.Models.Checklists;
using MIDALIA.Core.Models.Checklists.Resource;
using MIDALIA.Core.Resources;
using MIDALIA.Core.ViewModels.Reports;
using MIDALIA.Forms.CustomControls;
using MIDALIA.Forms.Helpers;
using MIDALIA.Forms.Resources;
using MIDALIA.Forms.Services;
using Syncfusion.SfPdfViewer.XForms;
using Xamarin.CommunityToolkit.Core;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MIDALIA.Forms.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChecklistReportPage : ContentPage, IViewResizer
    {
    }
}
