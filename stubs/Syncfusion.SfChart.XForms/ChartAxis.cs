// Stand-in for Syncfusion's chart axes and their styles (Syncfusion.SfChart.XForms): objects that hold what the app sets on them.
using Xamarin.Forms;

namespace Syncfusion.SfChart.XForms
{
    public enum NumericalPadding
    {
        RoundStart
    }

    /// <summary>
    /// These axis settings are only held; nothing draws axes, ticks, labels or grid lines as
    /// Syncfusion does.
    /// </summary>
    public abstract class ChartAxis : BindableObject
    {
        public bool ShowMajorGridLines { get; set; } = true;
    }

    public class CategoryAxis : ChartAxis
    {
        public ChartLineStyle AxisLineStyle { get; set; }

        public ChartAxisLabelStyle LabelStyle { get; set; }

        public ChartAxisTickStyle MajorTickStyle { get; set; }
    }

    public class NumericalAxis : ChartAxis
    {
        public bool IsVisible { get; set; } = true;

        public NumericalPadding RangePadding { get; set; }

        public bool ShowMinorGridLines { get; set; }
    }

    public class ChartLineStyle
    {
        public Color StrokeColor { get; set; }
    }

    public class ChartAxisTickStyle
    {
        public Color StrokeColor { get; set; }
    }

    public class ChartAxisLabelStyle
    {
        public double FontSize { get; set; }
    }
}
