/*
 * Lays out a two-column grid: the star column holds the title and the search field in the same
 * cell, and the auto-sized column holds the toggle icon. A tap on the icon flips
 * IsSearchBarVisible, whose change callback calls ShowSearchBar to swap which of title and field
 * shows, swap the icon glyph and, on close, empty the field. TitleText and
 * SearchTextChangedCommand reach the children through bindings sourced on the bar itself, so
 * values set after construction still arrive.
 */
using System.Windows.Input;
using MIDALIA.Forms.Classes;
using MIDALIA.Forms.Controls.CustomLabels;
using Xamarin.Forms;

namespace MIDALIA.Forms.Controls.AppBars
{
    /// <summary>
    /// The phone title bar with a search glyph: while IsSearchBarVisible the search field takes the
    /// title's place and runs SearchTextChangedCommand on every change. Closing it clears the search.
    /// CustomFilterAppBar is the same bar with filter and add buttons.
    /// </summary>
    public class AppBarWithSearch : Grid
    {
        public static readonly BindableProperty TitleTextProperty = BindableProperty.Create(nameof(TitleText), typeof(string), typeof(AppBarWithSearch));

        public static readonly BindableProperty SearchTextChangedCommandProperty = BindableProperty.Create(nameof(SearchTextChangedCommand), typeof(ICommand), typeof(AppBarWithSearch));

        /// <summary>
        /// Two-way, so a tap on the icon writes back to a bound view model, and the view model can
        /// also open or close the bar; each change runs ShowSearchBar.
        /// </summary>
        public static readonly BindableProperty IsSearchBarVisibleProperty = BindableProperty.Create(nameof(IsSearchBarVisible), typeof(bool), typeof(AppBarWithSearch), false, BindingMode.TwoWay,
            propertyChanged: (bindable, oldValue, newValue) => ((AppBarWithSearch)bindable).ShowSearchBar((bool)newValue));

        private readonly Label title = new Label
        {
            FontSize = 20,
            VerticalTextAlignment = TextAlignment.Center,
            FontFamily = ResourceHelper.GetValueFromResources<string>("RobotoBold")
        };

        private readonly CustomSearchBar searchBar = new CustomSearchBar
        {
            IsVisible = false,
            ShowCustomPlaceholder = false,
            Placeholder = "SEARCH_TEXT_PLACEHOLDER".Translate()
        };

        private readonly IconButton searchIcon = new IconButton { Text = "\uE8B6" };

        public AppBarWithSearch()
        {
            Padding = new Thickness(24, 0);
            ColumnDefinitions.Add(new ColumnDefinition());
            ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            title.SetBinding(Label.TextProperty, new Binding(nameof(TitleText), source: this));
            // The field's SearchCommand follows SearchTextChangedCommand through this binding, so
            // a command bound later still reaches it.
            searchBar.SetBinding(SearchBar.SearchCommandProperty, new Binding(nameof(SearchTextChangedCommand), source: this));
            var tap = new TapGestureRecognizer();
            tap.Tapped += (sender, e) => IsSearchBarVisible = !IsSearchBarVisible;
            searchIcon.GestureRecognizers.Add(tap);

            // Title and field share cell 0,0; ShowSearchBar keeps just one of them visible.
            Children.Add(title, 0, 0);
            Children.Add(searchBar, 0, 0);
            Children.Add(searchIcon, 1, 0);
        }

        public string TitleText
        {
            get => (string)GetValue(TitleTextProperty);
            set => SetValue(TitleTextProperty, value);
        }

        public ICommand SearchTextChangedCommand
        {
            get => (ICommand)GetValue(SearchTextChangedCommandProperty);
            set => SetValue(SearchTextChangedCommandProperty, value);
        }

        public bool IsSearchBarVisible
        {
            get => (bool)GetValue(IsSearchBarVisibleProperty);
            set => SetValue(IsSearchBarVisibleProperty, value);
        }

        private void ShowSearchBar(bool show)
        {
            title.IsVisible = !show;
            searchBar.IsVisible = show;
            searchIcon.Text = show ? "\uE5CD" : "\uE8B6";
            // Emptying the text on close leaves no stale query for the next time the bar opens.
            if (!show)
                searchBar.Text = string.Empty;
        }
    }
}
