using MIDALIA.Core.Extensions;
using MIDALIA.Core.Interfaces.Utils;
using MIDALIA.Forms.Classes;
using MIDALIA.Forms.Controls.Buttons;
using MIDALIA.Forms.Controls.CustomLabels;
using MIDALIA.Forms.Controls.FullyCustom.Buttons;
using MIDALIA.Forms.Controls.FullyCustom.Filters;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.CommunityToolkit.Markup;
using Xamarin.Forms;

namespace MIDALIA.Forms.Controls.AppBars;

/// <summary>
/// A three-column title bar: column 0 is a fixed slot for the back button, the other two share the
/// rest. The filter bar and search bar share the title's cells and swap in with slide and fade
/// animations.
/// </summary>
public class CustomFilterAppBar<T> : Grid
{
    /// <summary>
    /// Property that holds the Label title text
    /// </summary>
    public static readonly BindableProperty TitleTextProperty =
        BindableProperty.Create(
            "TitleText",
            typeof(string),
            typeof(CustomFilterAppBar<T>), null,
            BindingMode.OneWay,
            null,
            OnTitleTextPropertyChanged);

    /// <summary>
    /// Filter button command property
    /// </summary>
    public static readonly BindableProperty FilterCommandProperty =
    BindableProperty.Create("FilterCommand",
        typeof(ICommand),
        typeof(CustomFilterAppBar<T>), null,
        BindingMode.OneWay,
        null,
        OnFilterCommandPropertyChanged);

    /// <summary>
    /// New action button command property
    /// </summary>
    public static readonly BindableProperty NavigateToNewActionCommandProperty =
    BindableProperty.Create("NavigateToNewActionCommandProperty",
        typeof(ICommand),
        typeof(CustomFilterAppBar<T>), null,
        BindingMode.OneWay,
        null,
        OnNavigateToNewActionCommandPropertyChanged);

    /// <summary>
    /// Status property
    /// </summary>
    public static readonly BindableProperty StatusesProperty =
    BindableProperty.Create("Statuses",
        typeof(IStatus<T>),
        typeof(CustomFilterAppBar<T>), null,
        BindingMode.OneWay,
        null,
        OnStatusPropertyChagned);

    /// <summary>
    /// Controls if the filter button is Visible in the appbar
    /// </summary>
    public static readonly BindableProperty IsFilterVisibleProperty =
    BindableProperty.Create("IsFilterVisible",
        typeof(bool),
        typeof(CustomFilterAppBar<T>), false,
        BindingMode.OneWay,
        null,
        OnIsFilterVisiblePropertyChanged);

    /// <summary>
    /// Controls if the add button is Visible in the appbar
    /// </summary>
    public static readonly BindableProperty IsAddButtonVisibleProperty =
    BindableProperty.Create("IsAddButtonVisible",
        typeof(bool),
        typeof(CustomFilterAppBar<T>), false,
        BindingMode.OneWay,
        null,
        OnIsAddButtonVisiblePropertyChanged);

    /// <summary>
    /// Controls if the search button is Visible in the appbar
    /// </summary>
    public static readonly BindableProperty IsSearchButtonVisibleProperty =
    BindableProperty.Create("IsSearchButtonVisible",
        typeof(bool),
        typeof(CustomFilterAppBar<T>), false,
        BindingMode.OneWay,
        null,
        OnIsSearchButtonVisiblePropertyChanged);

    /// <summary>
    /// Search button command property
    /// </summary>
    public static readonly BindableProperty SearchCommandProperty =
    BindableProperty.Create("SearchCommand",
        typeof(ICommand),
        typeof(CustomFilterAppBar<T>), null,
        BindingMode.OneWay,
        null,
        OnSearchCommandPropertyChanged);

    /// <summary>
    /// Property that holds if the appbar is in search state mode or not
    /// </summary>
    private static readonly BindableProperty IsSearchBarVisibleProperty =
    BindableProperty.Create("IsSearchBarVisible",
        typeof(bool),
        typeof(AppBarWithSearch), null,
        BindingMode.TwoWay,
        null,
        null);

    /// <summary>
    /// The callback acts only on a true value: it puts a back button in column 0 and moves the
    /// title, filter bar and search bar into column 1.
    /// </summary>
    public static readonly BindableProperty HasBackButtonProperty =
    BindableProperty.Create("HasBackButton",
        typeof(bool),
        typeof(CustomFilterAppBar<T>), false,
        BindingMode.OneWay,
        null,
        OnHasBackButtonPropertyChanged);

    /// <summary>
    /// Static method for the TitleTextPropertyChanged method
    /// </summary>
    /// <param name="bindable"></param>
    /// <param name="oldValue"></param>
    /// <param name="newValue"></param>
    static void OnTitleTextPropertyChanged(BindableObject bindable, object oldValue, object newValue)
    {
        var appBar = bindable as CustomFilterAppBar<T>;
        appBar.TitleLabel.Text = appBar.TitleText;
    }

    /// <summary>
    /// Static method for the FilterCommandPropertyChanged method
    /// </summary>
    /// <param name="bindable"></param>
    /// <param name="oldValue"></param>
    /// <param name="newValue"></param>
    static void OnFilterCommandPropertyChanged(BindableObject bindable, object oldValue, object newValue)
    {
        var appBar = bindable as CustomFilterAppBar<T>;
        appBar.FilterBar.FilterCommand = appBar.FilterCommand;
    }

    /// <summary>
    /// Static method for the NavigateToNewActionCommandPropertyChanged method
    /// </summary>
    /// <param name="bindable"></param>
    /// <param name="oldValue"></param>
    /// <param name="newValue"></param>
    static void OnNavigateToNewActionCommandPropertyChanged(BindableObject bindable, object oldValue, object newValue)
    {
        var appBar = bindable as CustomFilterAppBar<T>;
        appBar.AddButton.TapCommand = appBar.NavigateToNewActionCommand;
    }

    /// <summary>
    /// Static method for the StatusesPropertyChanged method
    /// </summary>
    /// <param name="bindable"></param>
    /// <param name="oldValue"></param>
    /// <param name="newValue"></param>
    static void OnStatusPropertyChagned(BindableObject bindable, object oldValue, object newValue)
    {
        var appbar = bindable as CustomFilterAppBar<T>;
        // The filter bar and the filter button share the same Statuses instance, so they show the
        // same status list.
        appbar.FilterBar.Statuses = appbar.Statuses;
        appbar.FilterButton.StatusList = appbar.Statuses;
    }

    /// <summary>
    /// Static method that controls the Visibility of the filter buttonw hen the Visibility properpty has changed
    /// </summary>
    /// <param name="bindable"></param>
    /// <param name="oldValue"></param>
    /// <param name="newValue"></param>
    static void OnIsFilterVisiblePropertyChanged(BindableObject bindable, object oldValue, object newValue)
    {
        var appbar = bindable as CustomFilterAppBar<T>;
        // The button and its bar are added and removed together, so the bar is in the grid only
        // while the button can be tapped.
        if (appbar.IsFilterVisible)
        {
            // Add appends, so the order of the buttons follows the order in which the visibility
            // properties become true. Bindable callbacks fire only when the value changes, so
            // setting true twice does not add the button twice.
            appbar.ButtonsLayout.Children.Add(appbar.FilterButton);
            // Inserting at index 1 keeps the bar ahead of ButtonsLayout in Children, so the
            // buttons are drawn on top of it where they overlap.
            appbar.Children.Insert(1, appbar.FilterBar);
        }
        else
        {
            appbar.ButtonsLayout.Children.Remove(appbar.FilterButton);
            appbar.Children.Remove(appbar.FilterBar);
        }
    }


    /// <summary>
    /// Static method that controls the Visibility of the add button when the Visibility property has changed
    /// </summary>
    /// <param name="bindable"></param>
    /// <param name="oldValue"></param>
    /// <param name="newValue"></param>
    static void OnIsAddButtonVisiblePropertyChanged(BindableObject bindable, object oldValue, object newValue)
    {
        var appbar = bindable as CustomFilterAppBar<T>;
        if (appbar.IsAddButtonVisible)
            appbar.ButtonsLayout.Children.Add(appbar.AddButton);
        else
            appbar.ButtonsLayout.Children.Remove(appbar.AddButton);
    }

    /// <summary>
    /// Static method that controls the Visibility of the search button when the Visibility property has changed
    /// </summary>
    /// <param name="bindable"></param>
    /// <param name="oldValue"></param>
    /// <param name="newValue"></param>
    static void OnIsSearchButtonVisiblePropertyChanged(BindableObject bindable, object oldValue, object newValue)
    {
        var appbar = bindable as CustomFilterAppBar<T>;
        // The search icon and the search bar are added and removed together, as with the filter
        // button and filter bar.
        if (appbar.IsSearchButtonVisible)
        {
            appbar.ButtonsLayout.Children.Add(appbar.SearchLabel);
            // Same index as the filter bar, for the same drawing order. Whichever bar is inserted
            // later sits ahead of the other in Children.
            appbar.Children.Insert(1, appbar.SearchBar);
        }
        else
        {
            appbar.ButtonsLayout.Children.Remove(appbar.SearchLabel);

            appbar.Children.Remove(appbar.SearchBar);
        }
    }

    /// <summary>
    /// Static Method that executes the given search string command when the Search property has changed 
    /// </summary>
    /// <param name="bindable"></param>
    /// <param name="oldValue"></param>
    /// <param name="newValue"></param>
    static void OnSearchCommandPropertyChanged(BindableObject bindable, object oldValue, object newValue)
    {
        var appbar = bindable as CustomFilterAppBar<T>;
        appbar.SearchBar.SearchCommand = appbar.SearchCommand;
    }

    /// <summary>
    /// Static method that shows the back button when HasBackButton is set to true
    /// </summary>
    /// <param name="bindable"></param>
    /// <param name="oldValue"></param>
    /// <param name="newValue"></param>
    static void OnHasBackButtonPropertyChanged(BindableObject bindable, object oldValue, object newValue)
    {
        var appbar = bindable as CustomFilterAppBar<T>;
        if (appbar.HasBackButton)
        {
            var button = new BackButton();
            button.Column(0);
            appbar.Children.Add(new BackButton());
            // Narrows these views to column 1 so they no longer cover column 0, where the back
            // button goes. The filter and search bars keep this placement even if they are added
            // to the grid later.
            appbar.TitleLabel.Column(1).ColumnSpan(1);
            appbar.FilterBar.Column(1).ColumnSpan(1);
            appbar.SearchBar.Column(1).ColumnSpan(1);
        }
    }

    /// <summary>
    /// Property that holds the Label title text
    /// </summary>
    public string TitleText
    {
        get => (string)GetValue(TitleTextProperty);
        set
        {
            SetValue(TitleTextProperty, value);
            OnPropertyChanged("TitleText");
        }
    }

    /// <summary>
    /// Filter button command property
    /// </summary>
    public ICommand FilterCommand
    {
        get => (ICommand)GetValue(FilterCommandProperty);
        set
        {
            SetValue(FilterCommandProperty, value);
            OnPropertyChanged("FilterCommand");
        }
    }

    /// <summary>
    /// New action button command property
    /// </summary>
    public ICommand NavigateToNewActionCommand
    {
        get => (ICommand)GetValue(NavigateToNewActionCommandProperty);
        set
        {
            SetValue(NavigateToNewActionCommandProperty, value);
            OnPropertyChanged("NavigateToNewActionCommand");
        }
    }

    /// <summary>
    /// Status property
    /// </summary>
    public IStatus<T> Statuses
    {
        get => (IStatus<T>)GetValue(StatusesProperty);
        set
        {
            SetValue(StatusesProperty, value);
            OnPropertyChanged("Statuses");
        }
    }

    /// <summary>
    /// The visibility of the filter button
    /// </summary>
    public bool IsFilterVisible
    {
        get => (bool)GetValue(IsFilterVisibleProperty);
        set
        {
            SetValue(IsFilterVisibleProperty, value);
            OnPropertyChanged("IsFilterVisible");
        }
    }

    /// <summary>
    /// The Visibility of the add button
    /// </summary>
    public bool IsAddButtonVisible
    {
        get => (bool)GetValue(IsAddButtonVisibleProperty);
        set
        {
            SetValue(IsAddButtonVisibleProperty, value);
        }
    }

    /// <summary>
    /// The visibilty of the search button
    /// </summary>
    public bool IsSearchButtonVisible
    {
        get => (bool)GetValue(IsSearchButtonVisibleProperty);
        set
        {
            SetValue(IsSearchButtonVisibleProperty, value);
        }
    }

    /// <summary>
    /// The search command
    /// </summary>
    public ICommand SearchCommand
    {
        get => (ICommand)GetValue(SearchCommandProperty);
        set
        {
            SetValue(SearchCommandProperty, value);
            OnPropertyChanged("SearchCommand");
        }
    }

    /// <summary>
    /// The visibility of the search bar
    /// </summary>
    public bool IsSearchBarVisible
    {
        get => (bool)GetValue(IsSearchBarVisibleProperty);
        set
        {
            SetValue(IsSearchBarVisibleProperty, value);
            OnPropertyChanged("IsSearchBarVisible");
        }
    }

    /// <summary>
    /// Property indicating whether to show the back button or not
    /// </summary>
    public bool HasBackButton
    {
        get => (bool)GetValue(HasBackButtonProperty);
        set
        {
            SetValue(HasBackButtonProperty, value);
            OnPropertyChanged("HasBackButton");
        }
    }

    /// <summary>
    /// True while the filter bar is hidden, so the next filter tap opens it. False while the filter
    /// bar is shown. Both tap handlers flip it.
    /// </summary>
    bool rotationOn = true;

    private FilterBarControl<T> FilterBar { get; set; }

    private FilterCircleButton<T> FilterButton { get; set; }

    Label TitleLabel { get; set; }

    AddButton AddButton { get; set; }

    CustomSearchBar SearchBar { get; set; }

    /// <summary>
    /// Icon button of the search view
    /// </summary>
    IconButton SearchLabel { get; set; }

    /// <summary>
    /// Rightside stacklayout with search and additional buttons
    /// </summary>
    StackLayout ButtonsLayout { get; set; }

    #region Methods

    /// <summary>
    /// Executes additional animations when Filter button is pressed
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    async void FilterButtonTapGestureRecognizer_Tapped(object sender, System.EventArgs e)
    {
        // Switching from search to filter: the search bar has already hidden the title, so only
        // the bars swap. IsSearchBarVisible is flipped here because the search handler does not
        // run on this path.
        if (rotationOn && IsSearchBarVisible) // If search bar is open and we need to show filter bar
        {
            await Task.WhenAll(
            FilterButton.RotateTo(180, 300),
            FilterBar.TranslateTo(0, 0, 300),
            FilterBar.FadeTo(1, 300),
            SearchBar.FadeTo(0, 250),
            SearchBar.TranslateTo(150, 0, 250),
            SearchLabel.RotateYTo(0, 250));
            // Enabled state changes only after every animation has finished, so a bar that appears
            // takes input only once it is in place.
            FilterBar.IsEnabled = true;
            SearchBar.IsEnabled = false;
            IsSearchBarVisible = !IsSearchBarVisible; // set search bar invisible
        }
        else if (rotationOn) // If we do not show search bar but need to show filter bar
        {
            // Opening from the plain title: the title slides left and fades out while the filter
            // bar slides to its rest position.
            await Task.WhenAll(
            FilterButton.RotateTo(180, 300),
            TitleLabel.TranslateTo(-100, 0, 300),
            FilterBar.TranslateTo(0, 0, 300),
            FilterBar.FadeTo(1, 300),
            TitleLabel.FadeTo(0, 600, Easing.BounceOut));
            FilterBar.IsEnabled = true;
        }
        else // If we dismiss the filter bar
        {
            await Task.WhenAll(
            FilterButton.RotateTo(0, 300),
            TitleLabel.TranslateTo(10, 0, 300),
            FilterBar.TranslateTo(150, 0, 300),
            FilterBar.FadeTo(0, 300),
            TitleLabel.FadeTo(1, 600, Easing.BounceIn));
            FilterBar.IsEnabled = false;
        }
        // Flipped after the await in every branch, so the state changes only once the animations
        // finish.
        rotationOn = !rotationOn; // changes which icon button drawn
    }

    /// <summary>
    /// Run additional animations when SearchBar button is clicked
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    async void SearchButtonTapGestureRecognizer_Tapped(object sender, System.EventArgs e)
    {
        // Switching from filter to search: this closes the filter bar and flips rotationOn here,
        // because the filter handler does not run on this path. The title stays hidden.
        if (!IsSearchBarVisible && !rotationOn) // If filter bar is open and we should show search bar
        {
            await Task.WhenAll(
            FilterButton.RotateTo(0, 300),
            FilterBar.TranslateTo(100, 0, 300),
            FilterBar.FadeTo(0, 300),
            SearchBar.FadeTo(1, 250),
            SearchBar.TranslateTo(0, 0, 250),
            SearchLabel.RotateYTo(180, 250));
            FilterBar.IsEnabled = false;
            SearchBar.IsEnabled = true;
            rotationOn = !rotationOn;
        }
        else if (!IsSearchBarVisible) // If filter bar is closed and we should show search bar
        {
            await Task.WhenAll(
            TitleLabel.TranslateTo(-100, 0, 250),
            TitleLabel.FadeTo(0, 250),
            SearchBar.FadeTo(1, 250),
            SearchBar.TranslateTo(0, 0, 250),
            SearchLabel.RotateYTo(180, 250));
            SearchBar.IsEnabled = true;
        }
        else // If we dismiss the search bar
        {
            await Task.WhenAll(
            TitleLabel.TranslateTo(10, 0, 250),
            TitleLabel.FadeTo(1, 250),
            SearchBar.FadeTo(0, 250),
            SearchBar.TranslateTo(100, 0, 250),
            SearchLabel.RotateYTo(0, 250));
            SearchBar.IsEnabled = false;
        }
        // Runs for every branch, so it also records that the search bar was closed.
        IsSearchBarVisible = !IsSearchBarVisible; // show or hide if image is set to magnifier
    }

    #endregion

    /// <summary>
    /// Constructor
    /// </summary>
    public CustomFilterAppBar()
    {
        // Column 0 is a fixed 50 wide for the back button. Columns 1 and 2 split the remaining
        // width equally.
        ColumnDefinitions.Add(new ColumnDefinition { Width = 50 });
        ColumnDefinitions.Add(new ColumnDefinition());
        ColumnDefinitions.Add(new ColumnDefinition());

        Padding = new Thickness(24, 0);

        TitleLabel = new Label
        {
            FontSize = 20,
            VerticalTextAlignment = TextAlignment.Center,
            FontFamily = ResourceHelper.GetValueFromResources<string>("RobotoBold"),
        };

        // By default the title covers columns 0 and 1. HasBackButton moves it to column 1 alone.
        TitleLabel.Column(0).ColumnSpan(2);

        // Starts shifted 100 to the right, and the filter tap slides it to 0. Neither bar is in
        // the grid yet: IsFilterVisible and IsSearchButtonVisible add them.
        FilterBar = new FilterBarControl<T>
        {
            TranslationX = 100,
        };

        FilterBar.Column(0).ColumnSpan(2);

        FilterButton = new FilterCircleButton<T>
        {
            HorizontalOptions = LayoutOptions.CenterAndExpand,
            VerticalOptions = LayoutOptions.CenterAndExpand,
        };

        var filterButtonTapGestureRecognizer = new TapGestureRecognizer();
        filterButtonTapGestureRecognizer.Tapped += FilterButtonTapGestureRecognizer_Tapped;

        FilterButton.GestureRecognizers.Add(filterButtonTapGestureRecognizer);

        ButtonsLayout = new StackLayout
        {
            HorizontalOptions = LayoutOptions.End,
            VerticalOptions = LayoutOptions.CenterAndExpand,
            Orientation = StackOrientation.Horizontal,
            Spacing = 10
        };

        // Starts transparent and shifted 100 to the right, and the search tap fades and slides it
        // in.
        SearchBar = new CustomSearchBar
        {
            TranslationX = 100,
            SearchCommand = SearchCommand,
            Opacity = 0,
            ShowCustomPlaceholder = false,
            Placeholder = "SEARCH_TEXT_PLACEHOLDER".GetValueFromDictionary()
        };

        SearchBar.Column(0).ColumnSpan(2);

        var buttonTapGestureRecognizer = new TapGestureRecognizer();
        buttonTapGestureRecognizer.Tapped += SearchButtonTapGestureRecognizer_Tapped;

        SearchLabel = new IconButton
        {
            Text = "\uE8B6"
        };

        SearchLabel.GestureRecognizers.Add(buttonTapGestureRecognizer);

        AddButton = new AddButton();

        ButtonsLayout.Column(2);

        // Title first, ButtonsLayout second, so the bars inserted later at index 1 go between
        // them.
        Children.Add(TitleLabel);
        Children.Add(ButtonsLayout);
    }
}
