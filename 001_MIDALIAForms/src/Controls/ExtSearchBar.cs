using System;
using System.Windows.Input;
using MIDALIA.Forms.Controls.CustomLabels;
using Xamarin.Forms;

namespace MIDALIA.Forms.Controls
{
    /// <summary>
    /// The collapsible search of the tablet headers: the search glyph opens and closes the field,
    /// and TextChangedCommand runs with the text once the user has stopped typing for
    /// TextChangedDelay milliseconds. Closing the field clears the search.
    /// </summary>
    public class ExtSearchBar : StackLayout
    {
        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(ExtSearchBar), null, BindingMode.TwoWay,
            propertyChanged: (bindable, oldValue, newValue) => ((ExtSearchBar)bindable).entry.Text = (string)newValue);

        public static readonly BindableProperty TextChangedDelayProperty = BindableProperty.Create(nameof(TextChangedDelay), typeof(int), typeof(ExtSearchBar), 0);

        /// <summary>
        /// Shows the glyph that opens and closes the field; without it only IsSearchBarVisible does.
        /// </summary>
        public static readonly BindableProperty HasFilterIconProperty = BindableProperty.Create(nameof(HasFilterIcon), typeof(bool), typeof(ExtSearchBar), false);

        public static readonly BindableProperty TextChangedCommandProperty = BindableProperty.Create(nameof(TextChangedCommand), typeof(ICommand), typeof(ExtSearchBar));

        public static readonly BindableProperty IsSearchBarVisibleProperty = BindableProperty.Create(nameof(IsSearchBarVisible), typeof(bool), typeof(ExtSearchBar), false, BindingMode.TwoWay,
            propertyChanged: OnIsSearchBarVisiblePropertyChanged);

        private readonly Entry entry = new Entry { IsVisible = false, HorizontalOptions = LayoutOptions.FillAndExpand };
        private readonly IconButton icon = new IconButton { Text = "\uE8B6", HorizontalOptions = LayoutOptions.Start };

        // Counts the user's edits, so only the last edit of a burst runs the command.
        private int edits;

        public ExtSearchBar()
        {
            Orientation = StackOrientation.Horizontal;
            icon.SetBinding(IsVisibleProperty, new Binding(nameof(HasFilterIcon), source: this));
            var tap = new TapGestureRecognizer();
            tap.Tapped += (sender, e) => IsSearchBarVisible = !IsSearchBarVisible;
            icon.GestureRecognizers.Add(tap);
            entry.TextChanged += OnEntryTextChanged;
            Children.Add(icon);
            Children.Add(entry);
        }

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        public int TextChangedDelay
        {
            get => (int)GetValue(TextChangedDelayProperty);
            set => SetValue(TextChangedDelayProperty, value);
        }

        public bool HasFilterIcon
        {
            get => (bool)GetValue(HasFilterIconProperty);
            set => SetValue(HasFilterIconProperty, value);
        }

        public ICommand TextChangedCommand
        {
            get => (ICommand)GetValue(TextChangedCommandProperty);
            set => SetValue(TextChangedCommandProperty, value);
        }

        public bool IsSearchBarVisible
        {
            get => (bool)GetValue(IsSearchBarVisibleProperty);
            set => SetValue(IsSearchBarVisibleProperty, value);
        }

        private static void OnIsSearchBarVisiblePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var searchBar = (ExtSearchBar)bindable;
            var isVisible = (bool)newValue;
            searchBar.entry.IsVisible = isVisible;
            searchBar.icon.Text = isVisible ? "\uE5CD" : "\uE8B6";
            if (isVisible)
                searchBar.entry.Focus();
            else
                searchBar.entry.Text = string.Empty;
        }

        private void OnEntryTextChanged(object sender, TextChangedEventArgs e)
        {
            // A text that comes from Text is already known to the view model.
            if ((e.NewTextValue ?? string.Empty) == (Text ?? string.Empty))
                return;
            Text = e.NewTextValue;
            var edit = ++edits;
            Device.StartTimer(TimeSpan.FromMilliseconds(TextChangedDelay), () =>
            {
                if (edit == edits && TextChangedCommand?.CanExecute(Text) == true)
                    TextChangedCommand.Execute(Text);
                return false;
            });
        }
    }
}
