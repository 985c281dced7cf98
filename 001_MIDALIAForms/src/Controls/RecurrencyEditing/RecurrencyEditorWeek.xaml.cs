/*
 * Xamarin.Forms content view whose content comes entirely from its compiled XAML.
 */
using MIDALIA.Api.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MIDALIA.Forms.Controls.RecurrencyEditing;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class RecurrencyEditorWeek : ContentView
{
	public RecurrencyEditorWeek()
	{
		// Builds the XAML-declared children; named elements stay null until this runs.
		InitializeComponent();
	}
}
