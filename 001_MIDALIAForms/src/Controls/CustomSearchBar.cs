using Xamarin.Forms;

namespace MIDALIA.Forms.Controls
{
    /// <summary>
    /// A search field that keeps SearchText in step with its text and runs SearchCommand, with the
    /// text, on every change the user makes.
    /// </summary>
    public class CustomSearchBar : SearchBar
    {
        public static readonly BindableProperty SearchTextProperty = BindableProperty.Create(nameof(SearchText), typeof(string), typeof(CustomSearchBar), null, BindingMode.TwoWay,
            propertyChanged: (bindable, oldValue, newValue) => ((CustomSearchBar)bindable).Text = (string)newValue);

        /// <summary>
        /// The glyph a platform renderer draws in the empty field while ShowCustomPlaceholder.
        /// </summary>
        public static readonly BindableProperty PlaceholderImageProperty = BindableProperty.Create(nameof(PlaceholderImage), typeof(string), typeof(CustomSearchBar));

        public static readonly BindableProperty ShowCustomPlaceholderProperty = BindableProperty.Create(nameof(ShowCustomPlaceholder), typeof(bool), typeof(CustomSearchBar), true);

        public CustomSearchBar()
        {
            TextChanged += (sender, e) =>
            {
                // A text that comes from SearchText is already known to the view model.
                if (e.NewTextValue == SearchText)
                    return;
                SearchText = e.NewTextValue;
                if (SearchCommand?.CanExecute(e.NewTextValue) == true)
                    SearchCommand.Execute(e.NewTextValue);
            };
        }

        public string SearchText
        {
            get => (string)GetValue(SearchTextProperty);
            set => SetValue(SearchTextProperty, value);
        }

        public string PlaceholderImage
        {
            get => (string)GetValue(PlaceholderImageProperty);
            set => SetValue(PlaceholderImageProperty, value);
        }

        public bool ShowCustomPlaceholder
        {
            get => (bool)GetValue(ShowCustomPlaceholderProperty);
            set => SetValue(ShowCustomPlaceholderProperty, value);
        }
    }
}
