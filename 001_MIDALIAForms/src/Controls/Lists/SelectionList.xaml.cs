/*
 * Wraps a Syncfusion list view named SelectionItemList, declared in the XAML, behind three
 * bindable properties. Changes to FilterOptions and SelectedFilter are pushed into the list view's
 * ItemsSource and SelectedItem by their change callbacks. Taps on items are forwarded to whatever
 * command is bound to TapCommand.
 */
using System.Collections.Generic;
using System.Windows.Input;
using MIDALIA.Core.Models.Actions;
using Syncfusion.ListView.XForms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MIDALIA.Forms.Controls.Lists
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SelectionList : ContentView
    {
        #region Bindable Properties

        /// <summary>
        /// Binds two-way by default; its change callback hands the new list to the inner list view.
        /// </summary>
        public static readonly BindableProperty FilterOptionsProperty = BindableProperty.Create(
            nameof(FilterOptions),
            typeof(List<FilterModel>),
            typeof(SelectionList),
            null,
            BindingMode.TwoWay,
            null,
            new BindableProperty.BindingPropertyChangedDelegate(OnFilterOptionsPropertyChanged));

        static void OnFilterOptionsPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var filterList = bindable as SelectionList;
            // Reads the value back through the property instead of using newValue; both hold the
            // same list once SetValue has stored it.
            filterList.SelectionItemList.ItemsSource = filterList.FilterOptions;
        }

        public List<FilterModel> FilterOptions
        {
            get
            {
                return (List<FilterModel>)this.GetValue(FilterOptionsProperty);
            }
            set
            {
                SetValue(FilterOptionsProperty, value);
                // SetValue already raises a notification when the value changes, so this call adds
                // a second one, including when the value is unchanged.
                OnPropertyChanged(nameof(FilterOptions));
            }
        }

        public static readonly BindableProperty SelectedFilterProperty = BindableProperty.Create(
            nameof(SelectedFilter),
            typeof(FilterModel),
            typeof(SelectionList),
            null,
            BindingMode.TwoWay,
            null,
            new BindableProperty.BindingPropertyChangedDelegate(OnSelectedFilterPropertyChanged));

        static void OnSelectedFilterPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var filterList = bindable as SelectionList;
            // Copies the bound filter into the list view's SelectedItem so the highlighted row
            // follows the view model.
            filterList.SelectionItemList.SelectedItem = filterList.SelectedFilter;
        }

        public FilterModel SelectedFilter
        {
            get
            {
                return (FilterModel)this.GetValue(SelectedFilterProperty);
            }
            set
            {
                SetValue(SelectedFilterProperty, value);
                OnPropertyChanged(nameof(SelectedFilter));
            }
        }

        /// <summary>
        /// Has no change callback; the command is read only when a tap happens, so rebinding takes
        /// effect on the next tap.
        /// </summary>
        public static readonly BindableProperty TapCommandProperty = BindableProperty.Create(nameof(TapCommand), typeof(ICommand), typeof(SelectionList), null, BindingMode.TwoWay, null, null);

        /// <summary>
        /// Select or un select the item.
        /// </summary>
        public ICommand TapCommand
        {
            get { return (ICommand)GetValue(TapCommandProperty); }
            set { SetValue(TapCommandProperty, value); }
        }

        #endregion
        /// <summary>
        /// Initializes a new instance of the <see cref="SelectionList" />.
        /// </summary>
        public SelectionList()
        {

            InitializeComponent();
        }

        /// <summary>
        /// Invoked when an item is tapped; runs the tap command with the tapped item.
        /// </summary>
        private void SelectionItemList_ItemTapped(object sender, Syncfusion.ListView.XForms.ItemTappedEventArgs e)
        {
            // Taps are ignored while no command is bound; the command receives the tapped item's
            // data object.
            TapCommand?.Execute(e.ItemData);
        }
    }
}
