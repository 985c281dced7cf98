/*
 * A list cell whose layout comes from its compiled XAML and which exposes two bindable command
 * properties, so a page or template can bind commands onto each cell.
 */
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MIDALIA.Forms.Controls.ViewCells
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TaskTemplateSlideViewCell : ViewCell
    {
        /// <summary>
        /// Registered with a null default and no change callback, so the cell holds no command
        /// until one is bound or set.
        /// </summary>
        public static readonly BindableProperty PropertyCommandProperty =
            BindableProperty.Create(nameof(PropertyCommand), typeof(ICommand), typeof(TaskTemplateSlideViewCell), null, propertyChanged: null);

        /// <summary>
        /// Reads and writes go through the bindable property, so direct assignments and bindings
        /// share one stored value.
        /// </summary>
        public ICommand PropertyCommand
        {
            set { SetValue(PropertyCommandProperty, value); }
            get { return (ICommand)GetValue(PropertyCommandProperty); }
        }

        /// <summary>
        /// Same pattern as the property above: null default, no callback.
        /// </summary>
        public static readonly BindableProperty DetailCommandProperty =
            BindableProperty.Create(nameof(DetailCommand), typeof(ICommand), typeof(TaskTemplateSlideViewCell), null, propertyChanged: null);

        public ICommand DetailCommand
        {
            set { SetValue(DetailCommandProperty, value); }
            get { return (ICommand)GetValue(DetailCommandProperty); }
        }
        public TaskTemplateSlideViewCell()
        {
            // Builds the cell's view tree from its XAML before the cell is used.
            InitializeComponent();
        }
    }
}
