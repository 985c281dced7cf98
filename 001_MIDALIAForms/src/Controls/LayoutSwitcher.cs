/*
 * Makes a label act as a button: it draws one glyph from the material font and carries a tap
 * recognizer. ListLayout picks the glyph through UpdateIcon, at construction and on each change.
 * The recognizer's command and parameter are bound to TapCommand and ListLayout, so the command,
 * not this control, decides and sets the next layout.
 */
using System.Windows.Input;
using MIDALIA.Forms.Classes;
using Xamarin.Forms;
using ListViewLayout = MIDALIA.Core.Enumerations.ListViewLayout;

namespace MIDALIA.Forms.Controls
{
    /// <summary>
    /// The grid/list toggle: shows the icon of the layout a tap switches to, and a tap runs
    /// TapCommand with the current ListLayout.
    /// </summary>
    public class LayoutSwitcher : Label
    {
        public static readonly BindableProperty ListLayoutProperty = BindableProperty.Create(nameof(ListLayout), typeof(ListViewLayout), typeof(LayoutSwitcher), ListViewLayout.Linear,
            propertyChanged: (b, o, n) => ((LayoutSwitcher)b).UpdateIcon());

        public static readonly BindableProperty TapCommandProperty = BindableProperty.Create(nameof(TapCommand), typeof(ICommand), typeof(LayoutSwitcher));

        public LayoutSwitcher()
        {
            FontSize = 32;
            TextColor = ResourceHelper.GetValueFromResources<Color>("DarkerGreyColor");
            FontFamily = ResourceHelper.GetValueFromResources<string>("MaterialFontFamily");
            var tap = new TapGestureRecognizer();
            tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding(nameof(TapCommand), source: this));
            // The parameter is the layout in force at tap time. The icon changes only after the
            // command, or a binding, sets ListLayout.
            tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding(nameof(ListLayout), source: this));
            GestureRecognizers.Add(tap);
            // A property callback fires only when a value changes, so without this call the
            // default Linear layout would leave the label with no text.
            UpdateIcon();
        }

        public ListViewLayout ListLayout
        {
            get => (ListViewLayout)GetValue(ListLayoutProperty);
            set => SetValue(ListLayoutProperty, value);
        }

        public ICommand TapCommand
        {
            get => (ICommand)GetValue(TapCommandProperty);
            set => SetValue(TapCommandProperty, value);
        }

        private void UpdateIcon()
        {
            // view_list while the tiles show, view_module while the rows show.
            Text = ListLayout == ListViewLayout.Grid ? "\uE8EF" : "\uE8F0";
        }
    }
}
