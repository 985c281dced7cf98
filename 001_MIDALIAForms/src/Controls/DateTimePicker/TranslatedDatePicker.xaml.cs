/*
 * A DatePicker whose settings come from its paired XAML, which InitializeComponent loads at
 * construction.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MIDALIA.Forms.Controls.DateTimePicker
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TranslatedDatePicker : DatePicker
    {
        public TranslatedDatePicker()
        {
            InitializeComponent();
        }
    }
}
