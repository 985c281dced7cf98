/*
 * Backs a chart control that takes a list of ReportsCount items and an ICommand, both as bindable
 * properties. A binding to ItemsSourceProperty fires ItemsChanged, which copies the new list into
 * a plain field and raises PropertyChanged so XAML bindings refresh. TapCommand is kept in the
 * bindable property store instead.
 */
using MIDALIA.Core.Models.Reports;
using System.Collections.Generic;
using Xamarin.Forms;

namespace MIDALIA.Forms.Controls
{
    public partial class VerticalReportBars1
    {
        #region Items

        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create("ItemsSource", typeof(List<ReportsCount>), typeof(VerticalReportBars1), null,BindingMode.OneWay, null, propertyChanged: ItemsChanged);
       
        /// <summary>
        /// Holds the list apart from the bindable property store, so GetValue(ItemsSourceProperty)
        /// and this field can differ.
        /// </summary>
        private List<ReportsCount> itemsSource = null;
        public List<ReportsCount> ItemsSource
        {
            get
            {
                return itemsSource;
            }
            set
            {
                itemsSource = value;
                // Raising the change by name lets the control's own XAML bindings on ItemsSource
                // re-read the list.
                OnPropertyChanged("ItemsSource");
            }
        }

        private static void ItemsChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            var control = (VerticalReportBars1)bindable;
            // The `as` cast turns any value that is not a List<ReportsCount> into null.
            control.ItemsSource = newvalue as List<ReportsCount>;
        }
        #endregion

        public VerticalReportBars1()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The page that shows the chart; it sets itself once the chart's data is loaded.
        /// </summary>
        public Page Delegate { get; set; }

        #region  TapEvent

        public static readonly BindableProperty TapCommandProperty = BindableProperty.Create("TapCommand", typeof(System.Windows.Input.ICommand), typeof(VerticalReportBars1), null,
        BindingMode.OneWay, propertyChanged: null);

        public System.Windows.Input.ICommand TapCommand
        {
            get { return (System.Windows.Input.ICommand)GetValue(TapCommandProperty); }
            set { SetValue(TapCommandProperty, value); }
        }

        #endregion

    }
}
