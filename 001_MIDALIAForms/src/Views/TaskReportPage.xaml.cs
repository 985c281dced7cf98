using MIDALIA.Core.Interfaces.Utils;
using Xamarin.Essentials;
using Xamarin.Forms;
using Syncfusion.ListView.XForms;
using Syncfusion.XForms.TreeView;

namespace MIDALIA.Forms.Views
{
    /// <summary>
    /// Report page xaml code behind class.
	/// </summary>
    public partial class TaskReportPage : ContentPage, IViewResizer
    {
        #region constructors

        /// <summary>
        /// Instanciate the class.
		/// </summary>
        public TaskReportPage()
        {
            // InitializeComponent creates the named lists and headers, so
            // RecalculateViewElementsPositions must not run before it.
            InitializeComponent();
        }

        #endregion

		#region public functions
		/// <summary>
		/// Redraw or resize elements on the view.
		/// </summary>
		public void RecalculateViewElementsPositions()
		{ 
                // Every call sets the same fixed values, so repeated layout changes give the same
                // result.
                HowDidWePerformListView.ItemSize = 145;
                // These rows size to their content instead of a fixed item size.
                Top5DeviationsListView.AutoFitMode = Syncfusion.ListView.XForms.AutoFitMode.DynamicHeight;
                DoWeFollowUpDeviationsListView.AutoFitMode = Syncfusion.ListView.XForms.AutoFitMode.DynamicHeight;
                Q3Header.Padding=10;
                Q4Header.Padding=10;
        }

		#endregion
	}
}
