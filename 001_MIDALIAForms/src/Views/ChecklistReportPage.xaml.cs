using MIDALIA.Core.Interfaces.Utils;
using MIDALIA.Forms.ViewModels;
using MIDALIA.Forms.ViewModels.Reports;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MIDALIA.Forms.Views
{
    [XamlCompilationAttribute(XamlCompilationOptions.Compile)]
    public partial class ChecklistReportPage : ContentPage, IViewResizer
    {
        public ChecklistReportPage()
        {
            InitializeComponent();

        }

        /// <summary>
        /// Implements IViewResizer and assigns only fixed values, so repeated calls leave the same
        /// layout.
        /// </summary>
        public void RecalculateViewElementsPositions()
        {
            // Deviation rows size to their content, while the first two lists keep fixed 145-unit
            // rows.
            Top5DeviationsListView.AutoFitMode = Syncfusion.ListView.XForms.AutoFitMode.DynamicHeight;
            DoWeFollowUpDeviationsListView.AutoFitMode = Syncfusion.ListView.XForms.AutoFitMode.DynamicHeight;

            Q3Header.Padding = 10;
            Q4Header.Padding = 10;


            HowOftenChecklistListView.ItemSize = 145;
            HowDidWePerformListView.ItemSize = 145;
        }

    }
}
