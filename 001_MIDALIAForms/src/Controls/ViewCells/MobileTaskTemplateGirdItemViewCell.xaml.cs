using MIDALIA.Api.Models;
using MIDALIA.Core.Interfaces.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MIDALIA.Forms.Controls.ViewCells
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MobileTaskTemplateGirdItemViewCell : ViewCell
    {
        /// <summary>
        /// The actions button binds to this through a reference to the cell and passes the cell's
        /// task template as the parameter. It is null until the list sets it.
        /// </summary>
        public static readonly BindableProperty ActionCommandProperty =
           BindableProperty.Create("ActionCommand", typeof(ICommand), typeof(MobileTaskTemplateGirdItemViewCell), null, BindingMode.OneWay);

        public ICommand ActionCommand
        {
            get { return (ICommand)GetValue(ActionCommandProperty); }
            set { SetValue(ActionCommandProperty, value); }
        }

        /// <summary>
        /// The approve button binds to this through a reference to the cell. It is null until the
        /// list sets it.
        /// </summary>
        public static readonly BindableProperty TaskOkCommandProperty =
           BindableProperty.Create("TaskOkCommand", typeof(ICommand), typeof(MobileTaskTemplateGirdItemViewCell), null, BindingMode.OneWay);

        public ICommand TaskOkCommand
        {
            get { return (ICommand)GetValue(TaskOkCommandProperty); }
            set { SetValue(TaskOkCommandProperty, value); }
        }

        public MobileTaskTemplateGirdItemViewCell()
        {
            InitializeComponent();
        }
    }
}
