using MIDALIA.Api.Models;
using MIDALIA.Api.Models.Session;
using MIDALIA.Api.Models.Task;
using MIDALIA.Core.Interfaces.Utils;
using MIDALIA.Forms.Models;
using MIDALIA.Forms.Models.ListViewDataSource;
using MIDALIA.Forms.ViewModels;
using MIDALIA.Forms.ViewModels.Base.Interfaces;
using MIDALIA.Forms.ViewModels.Config;
using MIDALIA.Forms.ViewModels.StaticValues;
using MIDALIA.Forms.Views.BasePage;
using MIDALIA.Forms.Views.CustomControls;
using Syncfusion.SfBusyIndicator.XForms;
using Syncfusion.SfChart.XForms;
using Syncfusion.SfPopupLayout.XForms;
using SkiaSharp.Views.Forms;
using System.IO;
using MIDALIA.Api.Models.Question.QuestionResponse;
using MIDALIA.Forms.Models.SettingModels.PageSettings;
using MIDALIA.Forms.Resources;
using MIDALIA.Forms.Services.ExceptionHandler;
using MIDALIA.Forms.Services.Settings;
using MIDALIA.Forms.Utils;
using Syncfusion.SfAutoComplete.XForms;
using Syncfusion.SfNumericTextBox.XForms;
using Syncfusion.XForms.Buttons;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using Xamarin.Forms.Xaml;
using Stream = System.IO.Stream;

namespace MIDALIA.Forms.Views
{
    public partial class TaskReportPage : ContentPage, IViewResizer
    {
    }
}
