// Stand-in for Syncfusion's SfChart (Syncfusion.SfChart.XForms): a plain Xamarin.Forms view that holds its axes and series and passes its BindingContext on to them; it draws nothing.
using System;
using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace Syncfusion.SfChart.XForms
{
    public class ChartSeriesCollection : ObservableCollection<ChartSeries>
    {
    }

    public class SfChart : View
    {
        ChartAxis primaryAxis;
        ChartAxis secondaryAxis;

        public SfChart()
        {
            Series.CollectionChanged += (s, e) =>
            {
                if (e.NewItems != null)
                    foreach (ChartSeries series in e.NewItems)
                        SetInheritedBindingContext(series, BindingContext);
            };
        }

        /// <summary>
        /// Raised when the user selects a data point; the stand-in draws none, so it is never raised.
        /// </summary>
        public event EventHandler SelectionChanged
        {
            add { }
            remove { }
        }

        public ChartSeriesCollection Series { get; } = new ChartSeriesCollection();

        public ChartAxis PrimaryAxis
        {
            get => primaryAxis;
            set => primaryAxis = Inherit(value);
        }

        public ChartAxis SecondaryAxis
        {
            get => secondaryAxis;
            set => secondaryAxis = Inherit(value);
        }

        public Thickness ChartPadding { get; set; }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            Inherit(primaryAxis);
            Inherit(secondaryAxis);
            foreach (var series in Series)
                Inherit(series);
        }

        T Inherit<T>(T part) where T : BindableObject
        {
            if (part != null)
                SetInheritedBindingContext(part, BindingContext);
            return part;
        }
    }
}
