/*
 * A XAML-defined view whose code-behind only loads its compiled markup when constructed and adds
 * no behaviour of its own.
 */
using MIDALIA.Core.ViewModels.Tasks.Editing;
using Syncfusion.XForms.Buttons;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MIDALIA.Forms.Controls.RecurrencyEditing
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ReccurencyEditorNoReccurency : ContentView
    {
        public ReccurencyEditorNoReccurency()
        {
            // Builds the elements declared in the XAML; named elements are not usable until this
            // call returns.
            InitializeComponent();
        }
    }
}
