/*
 * Code-behind for a Xamarin.Forms page whose XAML layout is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MIDALIA.Forms.Views.Actions
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ActionOpenActionsPage : ContentPage
	{
		public ActionOpenActionsPage()
		{
			// Builds the XAML-defined controls; they do not exist before this call.
			InitializeComponent();
		}
	}
}
