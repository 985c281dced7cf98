/*
 * A phone content page whose layout comes entirely from its XAML markup, compiled at build time,
 * with no behaviour of its own.
 */
namespace MIDALIA.Forms.PhoneViews.Checklists;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using MIDALIA.Forms.Controls.AppBars;
using MIDALIA.Forms.Controls.Lists;
using MIDALIA.Forms.Controls.ViewCells;

using MIDALIA.Api.Models.Enumerations;
using MIDALIA.Core.Enumerations;
using MIDALIA.Core.Models.Tasks;
using MIDALIA.Core.ViewModels.Checklists;
using MIDALIA.Forms.Controls.ChecklistsOpenFields;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class MobileChecklistTaskTemplatesPage : ContentPage
{
	public MobileChecklistTaskTemplatesPage()
	{
        // Builds the controls declared in the paired XAML; named elements stay null until this
        // runs.
        InitializeComponent();
	}
}
