/*
 * Shows a centred horizontal pair of small dark grey labels: first the fixed caption that
 * Translate gives for its key, then the count. Only the count label is bound, to this control's
 * own ItemsCount, so a page just sets or binds ItemsCount. The caption text is set once in the
 * constructor.
 */
using MIDALIA.Forms.Classes;
using Xamarin.Forms;

namespace MIDALIA.Forms.Controls
{
    /// <summary>
    /// The "Total N" caption above a filter bar.
    /// </summary>
    public class FilterBarInfoControl : ContentView
    {
        public static readonly BindableProperty ItemsCountProperty = BindableProperty.Create(nameof(ItemsCount), typeof(int), typeof(FilterBarInfoControl), 0);

        public FilterBarInfoControl()
        {
            var count = Caption();
            // The {0} format turns the int into text for Label.Text, e.g. ItemsCount 12 shows 12.
            count.SetBinding(Label.TextProperty, new Binding(nameof(ItemsCount), source: this, stringFormat: "{0}"));
            var total = Caption();
            total.Text = "TOTAL_TASKS_COUNT_TEXT".Translate();
            Content = new StackLayout { Orientation = StackOrientation.Horizontal, Spacing = 3, HorizontalOptions = LayoutOptions.Center, Children = { total, count } };
        }

        public int ItemsCount
        {
            get => (int)GetValue(ItemsCountProperty);
            set => SetValue(ItemsCountProperty, value);
        }

        /// <summary>
        /// Each call returns a new label, so the two captions share a style but not an instance.
        /// Colour and font are assigned once as values at construction, not bound to the resources.
        /// </summary>
        private static Label Caption() => new Label
        {
            FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
            TextColor = ResourceHelper.GetValueFromResources<Color>("DarkerGreyColor"),
            FontFamily = ResourceHelper.GetValueFromResources<string>("RobotoRegular")
        };
    }
}
