using System.CodeDom.Compiler;
using MIDALIA.Core.Controls;
using MIDALIA.Core.Enumerations;
using MIDALIA.Core.Helpers;
using MIDALIA.Core.ViewModels;
using MIDALIA.Core.ViewModels.Appointments;
using MIDALIA.Core.ViewModels.Assessments;
using MIDALIA.Core.ViewModels.PopupMenu;
using MIDALIA.Forms.Helpers;
using MIDALIA.Forms.Services;
using Syncfusion.ListView.XForms;
using Syncfusion.XForms.Buttons;
using Syncfusion.XForms.PopupLayout;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MIDALIA.Forms.Views.Assessments;

[XamlFilePath("Views/Assessments/AssessmentsInstructionItemsPage.xaml")]
public partial class AssessmentsInstructionItemsPage : ContentPage
{
    [GeneratedCode("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
    private ContentPage Page;

    [GeneratedCode("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
    private SfPopupLayout PopupLayout;

    [GeneratedCode("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
    private SfButton leftButton;

    [GeneratedCode("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
    private SfButton rightButton;

    [GeneratedCode("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
    private Grid BottomRowGrid;

    [GeneratedCode("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
    private SfListView gridListView;

    [GeneratedCode("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
    private SfListView linearListView;

    private void __InitComponentRuntime()
    {
        Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(AssessmentsInstructionItemsPage));
        Page = this.FindByName<ContentPage>("Page");
        PopupLayout = this.FindByName<SfPopupLayout>("PopupLayout");
        leftButton = this.FindByName<SfButton>("leftButton");
        rightButton = this.FindByName<SfButton>("rightButton");
        BottomRowGrid = this.FindByName<Grid>("BottomRowGrid");
        gridListView = this.FindByName<SfListView>("gridListView");
        linearListView = this.FindByName<SfListView>("linearListView");
    }
}
