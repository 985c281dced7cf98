// Stand-in for Syncfusion's chart series, data markers and colour model (Syncfusion.SfChart.XForms): objects that hold the data and settings the app gives them.
using System.Collections;
using System.Collections.Generic;
using Xamarin.Forms;

namespace Syncfusion.SfChart.XForms
{
    public enum DataMarkerPosition
    {
        Center
    }

    public enum DataMarkerLabelPosition
    {
        Center
    }

    public enum ChartColorPalette
    {
        Custom
    }

    /// <summary>
    /// No code reads ItemsSource or the binding paths, so no points are plotted, unlike Syncfusion,
    /// which draws each item's values at XBindingPath and YBindingPath.
    /// </summary>
    public abstract class ChartSeries : BindableObject
    {
        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(ChartSeries), default(IEnumerable));

        public IEnumerable ItemsSource
        {
            get => (IEnumerable)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public string XBindingPath { get; set; }

        public string YBindingPath { get; set; }
    }

    public class PieSeries : ChartSeries
    {
        public ChartColorModel ColorModel { get; set; }
    }

    public class StackingColumnSeries : ChartSeries
    {
        public Color Color { get; set; }

        public Color SelectedDataPointColor { get; set; }

        public bool EnableDataPointSelection { get; set; }

        public DataMarkerPosition DataMarkerPosition { get; set; }

        public ChartDataMarker DataMarker { get; set; }
    }

    public class ChartDataMarker
    {
        public bool ShowLabel { get; set; }

        public bool ShowMarker { get; set; }

        public DataTemplate LabelTemplate { get; set; }

        public DataMarkerLabelStyle LabelStyle { get; set; }
    }

    public class DataMarkerLabelStyle
    {
        public DataMarkerLabelPosition LabelPosition { get; set; }

        public Color BackgroundColor { get; set; }
    }

    public class ChartColorModel
    {
        public ChartColorPalette Palette { get; set; }

        public ChartColorCollection CustomBrushes { get; set; }
    }

    public class ChartColorCollection : List<Color>
    {
    }
}
