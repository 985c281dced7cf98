/*
 * A Xamarin.Forms page whose code-behind only builds the layout declared in its matching XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Syncfusion.XForms.PopupLayout;
using MIDALIA.Core.ViewModels;
using MIDALIA.Core.Helpers;
using MIDALIA.Core.Models;
using Autofac;
using MIDALIA.Api.Models;

namespace MIDALIA.Forms.Views
{
	public partial class ChecklistSignPage : ContentPage
	{

		public ChecklistSignPage ()
		{
			// Must run before controls from the XAML are used, since it creates them.
			InitializeComponent();
		}
	}
}
