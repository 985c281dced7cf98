namespace MIDALIA.Forms.Views.Actions
{
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    using MIDALIA.Core.Interfaces.Utils;

    [XamlFilePath("Views/Reports/ActionReportPage.xaml")]
    public partial class ActionReportPage : ContentPage, IViewResizer
    {
    }
}
