#pragma warning disable IDE0044

using MIDALIA.Api.Interfaces.Services;
using MIDALIA.Core.Interfaces.Managers;
using MIDALIA.Core.Models.Config.Downtime;
using MIDALIA.Core.Models.Config.JobBuilders;
using MIDALIA.Core.Models.Config.Sessions;
using MIDALIA.Core.Models.Config.TaskPerforms;
using MIDALIA.Core.Models.Config.Users;
using MIDALIA.Core.Models.Downtimes;
using MIDALIA.Core.Models.TaskPerforms;
using MIDALIA.Forms.Controls;
using MIDALIA.Forms.Models.Charts;
using MIDALIA.Forms.Services;
using MIDALIA.Forms.Utils;
using Syncfusion.SfChart.XForms;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MIDALIA.Forms.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChecklistReportPage : ContentPage, MIDALIA.Core.Interfaces.Utils.IViewResizer
    {
        /// <summary>
        /// Builds the item template for a list whose entries show their task results as a row of
        /// bars, so each row gets its own bars control.
        /// </summary>
        private DataTemplate CreateTaskPerformBarsTemplate()
        {
            // The factory runs once per realized cell, so no bars instance is shared between rows.
            return new DataTemplate(() =>
            {
                var bars = new TaskPerformBars();
                // Binds to the item itself, so the bars read the entry's own counts.
                bars.SetBinding(TaskPerformBars.CountsProperty, ".");
                return bars;
            });
        }
    }
}
