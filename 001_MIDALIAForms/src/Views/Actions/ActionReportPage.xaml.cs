using MIDALIA.Core.Interfaces.Utils;
using MIDALIA.Forms.CustomControls;
using MIDALIA.Forms.Views.Base;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MIDALIA.Forms.Views.Actions
{
    public partial class ActionReportPage : ContentPage, IViewResizer
    {
        public ActionReportPage()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Values are fixed, so repeated resizes give the same layout.
        /// </summary>
        public void RecalculateViewElementsPositions()
        {
            ActionsWeStartedAndCompletedListView.ItemSize = 145;
            DoWeActInTimeGrid.Padding = 10;
            Q3Header.Padding = 10;
            Q4Header.Padding = 10;

            // Each header grid needs at least two column definitions, or this index throws.
            Q3ItemsHeader.ColumnDefinitions[1].Width = 60;
            Q4ItemsHeader.ColumnDefinitions[1].Width = 60;
        }
    }
}
