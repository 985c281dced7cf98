using MIDALIA.Core.Interfaces.Utils;
using MIDALIA.Forms.ViewModels;
using MIDALIA.Forms.ViewModels.Actions;
using Syncfusion.SfNumericTextBox.XForms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Label = Xamarin.Forms.Label;

namespace MIDALIA.Forms.Views.Actions
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ActionReportPage : ContentPage, IViewResizer
	{
		/// <summary>
		/// Builds the page from the compiled XAML; bindings resolve against whatever BindingContext
		/// the caller assigns.
		/// </summary>
		public ActionReportPage()
		{
			InitializeComponent();

		}
	}
}
