/*
 * Code-behind for a XAML content page, compiled at build time, that just loads its markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MIDALIA.Core.ViewModels;

namespace MIDALIA.Forms.Views.Actions
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ActionTaskTemplateDetailPage : ContentPage
    {
        public ActionTaskTemplateDetailPage()
        {
            // Builds the controls declared in XAML; named elements are unset until this runs.
            InitializeComponent();
        }
    }
}
