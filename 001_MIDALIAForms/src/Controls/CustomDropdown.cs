/*
 * Builds a horizontal header from a title label that wraps to at most two lines and a glyph label,
 * with one tap recognizer on the whole layout. The children and the recognizer bind to Text,
 * IsExpandIconVisible and Command with this control as the source, so a parent only needs to set
 * those three properties. A tap anywhere in the row, on the title or on the glyph, runs Command.
 */
using System.Collections.Generic;
using System.Windows.Input;
using MIDALIA.Forms.Classes;
using Xamarin.Forms;

namespace MIDALIA.Forms.Controls
{
    /// <summary>
    /// A header title with an expand glyph; a tap runs Command, which opens the page's dropdown.
    /// </summary>
    public class CustomDropdown : StackLayout
    {
        public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(CustomDropdown));

        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(CustomDropdown));

        public static readonly BindableProperty IsExpandIconVisibleProperty = BindableProperty.Create(nameof(IsExpandIconVisible), typeof(bool), typeof(CustomDropdown), true);

        public CustomDropdown()
        {
            Orientation = StackOrientation.Horizontal;

            // MaxLines = 2 wraps a long title onto a second line and stops there; the font family
            // is looked up by key in the app resources once, at construction.
            var title = new Label
            {
                StyleClass = new List<string> { "title", "fs-large", "fc-darkgrey" },
                FontFamily = ResourceHelper.GetValueFromResources<string>("RobotoLight"),
                VerticalOptions = LayoutOptions.CenterAndExpand,
                MaxLines = 2
            };
            title.SetBinding(Label.TextProperty, new Binding(nameof(Text), source: this));

            var expandIcon = new Label
            {
                Text = "\uE5CF",
                StyleClass = new List<string> { "title", "font", "fs-large", "pt-5" },
                FontFamily = ResourceHelper.GetValueFromResources<string>("MaterialFontFamily"),
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            // IsExpandIconVisible defaults to true, so the glyph hides only when a caller or a
            // binding sets it to false.
            expandIcon.SetBinding(IsVisibleProperty, new Binding(nameof(IsExpandIconVisible), source: this));

            var tap = new TapGestureRecognizer();
            // Because the recognizer binds to Command rather than copying it once, a Command set
            // after construction still takes effect.
            tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding(nameof(Command), source: this));
            GestureRecognizers.Add(tap);

            Children.Add(title);
            Children.Add(expandIcon);
        }

        public ICommand Command
        {
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        public bool IsExpandIconVisible
        {
            get => (bool)GetValue(IsExpandIconVisibleProperty);
            set => SetValue(IsExpandIconVisibleProperty, value);
        }
    }
}
