/*
 * Code-behind of a Syncfusion border that holds a filter tree. The constructor loads the XAML, and
 * the bindable properties carry the items, the selected item, the open state and the tap command.
 * Opening and closing work by copying IsDropdownOpen into IsVisible on each change.
 */
using System.Collections;
using System.Windows.Input;
using Syncfusion.XForms.Border;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MIDALIA.Forms.Controls
{
    /// <summary>
    /// The dropdown of filters: a tree of ItemsList (children in TaskTemplates), shown while
    /// IsDropdownOpen; a tap on a row runs DropdownTapCommand and selects its item.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TreeDropdownFilter : SfBorder
    {
        public static readonly BindableProperty ItemsListProperty = BindableProperty.Create(nameof(ItemsList), typeof(IEnumerable), typeof(TreeDropdownFilter));

        /// <summary>
        /// Two-way by default, so a selection made in the dropdown flows back to a bound view model
        /// without setting the mode on the binding.
        /// </summary>
        public static readonly BindableProperty SelectedItemProperty = BindableProperty.Create(nameof(SelectedItem), typeof(object), typeof(TreeDropdownFilter), defaultBindingMode: BindingMode.TwoWay);

        /// <summary>
        /// Setting IsDropdownOpen to true shows the border and false hides it; setting IsVisible
        /// directly does not update IsDropdownOpen.
        /// </summary>
        public static readonly BindableProperty IsDropdownOpenProperty = BindableProperty.Create(nameof(IsDropdownOpen), typeof(bool), typeof(TreeDropdownFilter), false,
            propertyChanged: (bindable, oldValue, newValue) => ((TreeDropdownFilter)bindable).IsVisible = (bool)newValue);

        public static readonly BindableProperty DropdownTapCommandProperty = BindableProperty.Create(nameof(DropdownTapCommand), typeof(ICommand), typeof(TreeDropdownFilter));

        public TreeDropdownFilter()
        {
            InitializeComponent();
        }

        public IEnumerable ItemsList
        {
            get => (IEnumerable)GetValue(ItemsListProperty);
            set => SetValue(ItemsListProperty, value);
        }

        public object SelectedItem
        {
            get => GetValue(SelectedItemProperty);
            set => SetValue(SelectedItemProperty, value);
        }

        public bool IsDropdownOpen
        {
            get => (bool)GetValue(IsDropdownOpenProperty);
            set => SetValue(IsDropdownOpenProperty, value);
        }

        public ICommand DropdownTapCommand
        {
            get => (ICommand)GetValue(DropdownTapCommandProperty);
            set => SetValue(DropdownTapCommandProperty, value);
        }
    }
}
