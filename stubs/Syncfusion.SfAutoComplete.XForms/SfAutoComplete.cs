// Stand-in for Syncfusion's SfAutoComplete (Syncfusion.SfAutoComplete.XForms): a plain Xamarin.Forms view with only the members this app uses.
using System;
using System.Collections;
using System.Collections.Generic;
using Xamarin.Forms;

namespace Syncfusion.SfAutoComplete.XForms
{
    public enum SuggestionMode
    {
        StartsWith,
        Contains,
        EndsWith,
        Equals
    }

    public enum SuggestionBoxPlacement
    {
        Auto,
        Top,
        Bottom
    }

    public enum AutoCompleteMode
    {
        Suggest,
        Append,
        SuggestAppend
    }

    public enum MultiSelectMode
    {
        None,
        Token,
        Delimiter
    }

    public class SelectionChangedEventArgs : EventArgs
    {
        public object Value { get; set; }
    }

    public class SfAutoComplete : ContentView
    {
        public static readonly BindableProperty DataSourceProperty =
            BindableProperty.Create(nameof(DataSource), typeof(IEnumerable), typeof(SfAutoComplete), default(IEnumerable),
                propertyChanged: (b, o, n) => ((SfAutoComplete)b).UpdateSuggestions());

        public static readonly BindableProperty TextProperty =
            BindableProperty.Create(nameof(Text), typeof(string), typeof(SfAutoComplete), default(string), BindingMode.TwoWay,
                propertyChanged: (b, o, n) => ((SfAutoComplete)b).UpdateSuggestions());

        public static readonly BindableProperty DisplayMemberPathProperty =
            BindableProperty.Create(nameof(DisplayMemberPath), typeof(string), typeof(SfAutoComplete), default(string),
                propertyChanged: (b, o, n) => ((SfAutoComplete)b).UpdateSuggestions());

        public static readonly BindableProperty SelectedItemProperty =
            BindableProperty.Create(nameof(SelectedItem), typeof(object), typeof(SfAutoComplete), default(object), BindingMode.TwoWay);

        public static readonly BindableProperty SuggestionModeProperty =
            BindableProperty.Create(nameof(SuggestionMode), typeof(SuggestionMode), typeof(SfAutoComplete), SuggestionMode.StartsWith,
                propertyChanged: (b, o, n) => ((SfAutoComplete)b).UpdateSuggestions());

        public static readonly BindableProperty SuggestionBoxPlacementProperty =
            BindableProperty.Create(nameof(SuggestionBoxPlacement), typeof(SuggestionBoxPlacement), typeof(SfAutoComplete), SuggestionBoxPlacement.Auto);

        public static readonly BindableProperty AutoCompleteModeProperty =
            BindableProperty.Create(nameof(AutoCompleteMode), typeof(AutoCompleteMode), typeof(SfAutoComplete), AutoCompleteMode.Suggest);

        public static readonly BindableProperty MultiSelectModeProperty =
            BindableProperty.Create(nameof(MultiSelectMode), typeof(MultiSelectMode), typeof(SfAutoComplete), MultiSelectMode.None);

        public static readonly BindableProperty TextColorProperty =
            BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(SfAutoComplete), Color.Default,
                propertyChanged: (b, o, n) => ((SfAutoComplete)b).entry.TextColor = (Color)n);

        public static readonly BindableProperty FontFamilyProperty =
            BindableProperty.Create(nameof(FontFamily), typeof(string), typeof(SfAutoComplete), default(string),
                propertyChanged: (b, o, n) => ((SfAutoComplete)b).entry.FontFamily = (string)n);

        public static readonly BindableProperty TextSizeProperty =
            BindableProperty.Create(nameof(TextSize), typeof(double), typeof(SfAutoComplete), -1.0,
                propertyChanged: (b, o, n) => ((SfAutoComplete)b).UpdateTextSize());

        public static readonly BindableProperty KeyboardProperty =
            BindableProperty.Create(nameof(Keyboard), typeof(Keyboard), typeof(SfAutoComplete), Keyboard.Default,
                propertyChanged: (b, o, n) => ((SfAutoComplete)b).entry.Keyboard = (Keyboard)n ?? Keyboard.Default);

        public static readonly BindableProperty WatermarkProperty =
            BindableProperty.Create(nameof(Watermark), typeof(string), typeof(SfAutoComplete), default(string),
                propertyChanged: (b, o, n) => ((SfAutoComplete)b).entry.Placeholder = (string)n);

        public static readonly BindableProperty WatermarkColorProperty =
            BindableProperty.Create(nameof(WatermarkColor), typeof(Color), typeof(SfAutoComplete), Color.Default,
                propertyChanged: (b, o, n) => ((SfAutoComplete)b).entry.PlaceholderColor = (Color)n);

        readonly Entry entry;
        readonly StackLayout suggestions;

        public SfAutoComplete()
        {
            entry = new Entry();
            entry.SetBinding(Entry.TextProperty, new Binding(nameof(Text), BindingMode.TwoWay, source: this));
            suggestions = new StackLayout { IsVisible = false };
            var stack = new StackLayout { Spacing = 0 };
            stack.Children.Add(entry);
            stack.Children.Add(suggestions);
            Content = stack;
        }

        public event EventHandler<SelectionChangedEventArgs> SelectionChanged;

        public IList<object> FilteredItems { get; } = new List<object>();

        public IEnumerable DataSource
        {
            get => (IEnumerable)GetValue(DataSourceProperty);
            set => SetValue(DataSourceProperty, value);
        }

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        public string DisplayMemberPath
        {
            get => (string)GetValue(DisplayMemberPathProperty);
            set => SetValue(DisplayMemberPathProperty, value);
        }

        public object SelectedItem
        {
            get => GetValue(SelectedItemProperty);
            set => SetValue(SelectedItemProperty, value);
        }

        public SuggestionMode SuggestionMode
        {
            get => (SuggestionMode)GetValue(SuggestionModeProperty);
            set => SetValue(SuggestionModeProperty, value);
        }

        public SuggestionBoxPlacement SuggestionBoxPlacement
        {
            get => (SuggestionBoxPlacement)GetValue(SuggestionBoxPlacementProperty);
            set => SetValue(SuggestionBoxPlacementProperty, value);
        }

        public AutoCompleteMode AutoCompleteMode
        {
            get => (AutoCompleteMode)GetValue(AutoCompleteModeProperty);
            set => SetValue(AutoCompleteModeProperty, value);
        }

        public MultiSelectMode MultiSelectMode
        {
            get => (MultiSelectMode)GetValue(MultiSelectModeProperty);
            set => SetValue(MultiSelectModeProperty, value);
        }

        public Color TextColor
        {
            get => (Color)GetValue(TextColorProperty);
            set => SetValue(TextColorProperty, value);
        }

        public string FontFamily
        {
            get => (string)GetValue(FontFamilyProperty);
            set => SetValue(FontFamilyProperty, value);
        }

        [TypeConverter(typeof(FontSizeConverter))]
        public double TextSize
        {
            get => (double)GetValue(TextSizeProperty);
            set => SetValue(TextSizeProperty, value);
        }

        public Keyboard Keyboard
        {
            get => (Keyboard)GetValue(KeyboardProperty);
            set => SetValue(KeyboardProperty, value);
        }

        public string Watermark
        {
            get => (string)GetValue(WatermarkProperty);
            set => SetValue(WatermarkProperty, value);
        }

        public Color WatermarkColor
        {
            get => (Color)GetValue(WatermarkColorProperty);
            set => SetValue(WatermarkColorProperty, value);
        }

        public void SelectItem(object item)
        {
            SelectedItem = item;
            Text = GetDisplayText(item);
            FilteredItems.Clear();
            suggestions.Children.Clear();
            suggestions.IsVisible = false;
            SelectionChanged?.Invoke(this, new SelectionChangedEventArgs { Value = item });
        }

        void UpdateSuggestions()
        {
            FilteredItems.Clear();
            suggestions.Children.Clear();
            var text = Text;
            var exactMatch = false;
            if (!string.IsNullOrEmpty(text) && DataSource != null)
            {
                foreach (var item in DataSource)
                {
                    var display = GetDisplayText(item);
                    if (Matches(display, text))
                    {
                        FilteredItems.Add(item);
                        exactMatch |= display == text;
                        var label = new Label { Text = display };
                        var tap = new TapGestureRecognizer();
                        tap.Tapped += (s, e) => SelectItem(item);
                        label.GestureRecognizers.Add(tap);
                        suggestions.Children.Add(label);
                    }
                }
            }
            suggestions.IsVisible = FilteredItems.Count > 0 && !exactMatch;
        }

        bool Matches(string display, string text)
        {
            switch (SuggestionMode)
            {
                case SuggestionMode.Contains:
                    return display.IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0;
                case SuggestionMode.EndsWith:
                    return display.EndsWith(text, StringComparison.OrdinalIgnoreCase);
                case SuggestionMode.Equals:
                    return string.Equals(display, text, StringComparison.OrdinalIgnoreCase);
                default:
                    return display.StartsWith(text, StringComparison.OrdinalIgnoreCase);
            }
        }

        string GetDisplayText(object item)
        {
            if (item == null)
            {
                return string.Empty;
            }
            var property = string.IsNullOrEmpty(DisplayMemberPath) ? null : item.GetType().GetProperty(DisplayMemberPath);
            var value = property == null ? item : property.GetValue(item);
            return value?.ToString() ?? string.Empty;
        }

        void UpdateTextSize()
        {
            if (TextSize > 0)
            {
                entry.FontSize = TextSize;
            }
            else
            {
                entry.ClearValue(Entry.FontSizeProperty);
            }
        }
    }
}
