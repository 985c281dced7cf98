/*
 * Builds the instructions list page, where each instruction appears either as an image tile in a
 * grid or as a picture-and-name row in a list. The constructor loads the XAML and then assigns
 * both code-built item templates, so this must happen after InitializeComponent has created
 * InstructionItems. Every binding path is relative, so it resolves against the view model that the
 * page passes down as BindingContext. Item taps are routed to that view model's
 * NavigateToCarouselViewCommand, with the tapped InstructionItem as the parameter. CreateHeader
 * and BindInstructionItems hold the header controls and the list's layout and refresh bindings,
 * built in code.
 */
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MIDALIA.Core.Models.Instructions;
using MIDALIA.Core.ViewModels;
using MIDALIA.Forms.Controls.Lists;
using Xamarin.CommunityToolkit.Behaviors;
using Xamarin.CommunityToolkit.Converters;
using MIDALIA.Core.Utils;
using MIDALIA.Forms.Controls;
using Syncfusion.SfListView.XForms;
using Xamarin.CommunityToolkit.Markup;
using Xamarin.Essentials;
using FFImageLoading.Forms;

namespace MIDALIA.Forms.Views.Instructions
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [DesignTimeVisible(false)]
    public partial class InstructionsItemsPage : ContentPage
    {
        public InstructionsItemsPage()
        {
            InitializeComponent();

            // The tile and the row built in code replace the XAML's description-only templates.
            InstructionItems.GridItemTemplate = CreateGridInstructionItemTemplate();
            InstructionItems.LinearItemTemplate = CreateLinearInstructionItemTemplate();
        }

        #region Header layout

        /// <summary>
        /// Returns a vertical stack of header controls, each bound by path to the view model. A
        /// single IsFromDeeplink flag switches between two header modes: in deeplink mode the back
        /// button is shown, and the filter name and item count are hidden.
        /// </summary>
        private View CreateHeader()
        {
            var invertedBoolConverter = new InvertedBoolConverter();

            var filterNameLabel = new Label();
            filterNameLabel.SetBinding(Label.TextProperty, "InstructionsFilter.SelectedFilter.Name");

            var filterTap = new TapGestureRecognizer();
            filterTap.SetBinding(TapGestureRecognizer.CommandProperty, nameof(InstructionsItemsViewModel.ToggleDropdownCommand));
            filterNameLabel.GestureRecognizers.Add(filterTap);

            // The inverted converter hides the filter label when IsFromDeeplink is true, so this
            // label and the back button are never visible together.
            filterNameLabel.SetBinding(IsVisibleProperty, nameof(InstructionsItemsViewModel.IsFromDeeplink), converter: invertedBoolConverter);

            var backButton = new Button();
            backButton.SetBinding(IsVisibleProperty, nameof(InstructionsItemsViewModel.IsFromDeeplink));
            backButton.SetBinding(Button.CommandProperty, nameof(InstructionsItemsViewModel.CancelCommand));

            var searchBar = new SearchBar();
            searchBar.SetBinding(SearchBar.TextProperty, "InstructionsFilter.SearchText");

            // TextChanged is sent to SearchTextChangedCommand as well as the two-way text binding,
            // so the view model can refilter on each keystroke.
            var textChangedBehavior = new EventToCommandBehavior { EventName = nameof(SearchBar.TextChanged) };
            textChangedBehavior.SetBinding(EventToCommandBehavior.CommandProperty, nameof(InstructionsItemsViewModel.SearchTextChangedCommand));
            searchBar.Behaviors.Add(textChangedBehavior);

            searchBar.SetBinding(IsVisibleProperty, nameof(InstructionsItemsViewModel.IsSearchBarVisible));

            var itemsCountLabel = new Label();
            itemsCountLabel.SetBinding(IsVisibleProperty, nameof(InstructionsItemsViewModel.IsFromDeeplink), converter: invertedBoolConverter);
            itemsCountLabel.SetBinding(Label.TextProperty, "InstructionsFilter.ItemsCount");

            var layoutButton = new Button();
            // The current ListLayout is passed as the parameter, so the command is given the
            // layout being left and can work out the next one from it.
            layoutButton.SetBinding(Button.CommandProperty, "LayoutManager.ListViewLayoutCommand");
            layoutButton.SetBinding(Button.CommandParameterProperty, "LayoutManager.ListLayout");

            var tagsView = new CollectionView();
            tagsView.SetBinding(IsVisibleProperty, nameof(InstructionsItemsViewModel.ContainsTags));
            tagsView.SetBinding(ItemsView.ItemsSourceProperty, "SelectedInstruction.Tags");

            var descriptionLabel = new Label();
            // The converter hides the label when the description is null or empty, so no blank
            // space is left under the tags.
            descriptionLabel.SetBinding(IsVisibleProperty, "SelectedInstruction.Description", converter: new IsNotNullOrEmptyConverter());
            descriptionLabel.SetBinding(Label.TextProperty, "SelectedInstruction.Description");

            return new StackLayout
            {
                Children =
                {
                    backButton,
                    filterNameLabel,
                    searchBar,
                    itemsCountLabel,
                    layoutButton,
                    tagsView,
                    descriptionLabel,
                }
            };
        }

        #endregion Header layout

        #region Instruction items bindings

        /// <summary>
        /// Binds the pull-to-refresh list to the view model. The items and their source come from
        /// InstructionsFilter, and refresh state comes from IsRefreshing and RefreshCommand.
        /// </summary>
        private void BindInstructionItems()
        {
            InstructionItems.SetBinding(PullToRefreshList<InstructionItem>.ListViewLayoutProperty, "LayoutManager.ListLayout");
            InstructionItems.SetBinding(PullToRefreshList<InstructionItem>.IsRefreshingProperty, nameof(InstructionsItemsViewModel.IsRefreshing));
            InstructionItems.SetBinding(PullToRefreshList<InstructionItem>.RefreshCommandProperty, nameof(InstructionsItemsViewModel.RefreshCommand));
            InstructionItems.SetBinding(PullToRefreshList<InstructionItem>.ListItemsSourceProperty, "InstructionsFilter.FilteredList");
            InstructionItems.SetBinding(PullToRefreshList<InstructionItem>.ListDataSourceProperty, "InstructionsFilter.ListSource");
            // Size, spacing and span count are one-way, so changing LayoutManager.CurrentLayout
            // resizes the list, but the list never writes back to it.
            InstructionItems.SetBinding(PullToRefreshList<InstructionItem>.ListItemSizeProperty, "LayoutManager.CurrentLayout.ItemSize", BindingMode.OneWay);
            InstructionItems.SetBinding(PullToRefreshList<InstructionItem>.ListItemSpacingProperty, "LayoutManager.CurrentLayout.ItemSpacing", BindingMode.OneWay);
            InstructionItems.SetBinding(PullToRefreshList<InstructionItem>.SpanCountProperty, "LayoutManager.CurrentLayout.SpanCount", BindingMode.OneWay);
        }

        #endregion Instruction items bindings

	    /// <summary>
	    /// Each tile is a two-row grid: the picture spans both rows, and the fixed 55-unit bottom
	    /// row lays a translucent band and up to two lines of white name text over it.
	    /// </summary>
	    private DataTemplate CreateGridInstructionItemTemplate()
	    {
		    return new DataTemplate(() =>
		    {
			    var grid = new Grid
			    {
				    RowDefinitions =
				    {
					    new RowDefinition{Height = GridLength.Star},
					    new RowDefinition{Height = 55},
				    },
				    Children =
				    {
					    new CustomImageOnline
					    {
						    Aspect = Aspect.Fill,
						    IsOpaque = true
					    }.Row(0).RowSpan(2).Bind(CustomImage.ImageUrlProperty, "DisplayPicture"),
					    new BoxView{BackgroundColor = (Color)FindStaticResource("TransparentBlackColor")}.Row(1),
					    new Label
					    {
						    Padding = 10,
						    MaxLines = 2,
						    TextColor = Color.White,
						    VerticalOptions = LayoutOptions.CenterAndExpand
					    }.Row(1).Bind(Label.TextProperty, "Name")
				    }
			    };
			    // Marking the grid headless lets Xamarin.Forms drop it from the native view tree;
			    // this is possible because the grid itself has no background or gestures.
			    CompressedLayout.SetIsHeadless(grid, true);

			    var itemButton = new Syncfusion.XForms.Buttons.SfButton()
			    {
				    BackgroundColor = (Color)FindStaticResource("DarkBlueColor"),
				    Content = grid
			    };
			    // Inside the template the BindingContext is the item, so the binding's source is
			    // the page, and the command path is read from the page's view model.
			    itemButton.SetBinding(Syncfusion.XForms.Buttons.SfButton.CommandProperty,
				    new Binding("BindingContext.NavigateToCarouselViewCommand", source: this));
			    // "." passes the whole InstructionItem bound to this tile as the command
			    // parameter.
			    itemButton.SetBinding(Syncfusion.XForms.Buttons.SfButton.CommandParameterProperty, new Binding("."));
			    return itemButton;
		    });
	    }

	    /// <summary>
	    /// Looks in the page's resources first and falls back to the application's resources. The
	    /// fallback uses the indexer, which throws if the key is missing there too.
	    /// </summary>
	    private object FindStaticResource(string key)
	    {
		    if (Resources != null && Resources.TryGetValue(key, out var value))
			    return value;
		    return Application.Current.Resources[key];
	    }

        /// <summary>
        /// Builds the list row: a fixed 160-unit picture column and a star column that holds the
        /// name, which takes the remaining width.
        /// </summary>
        private DataTemplate CreateLinearInstructionItemTemplate()
        {
            return new DataTemplate(() =>
            {
                var itemGrid = new Grid
                {
                    BackgroundColor = Color.White
                };

                var tapGesture = new TapGestureRecognizer();
                // The command source is the element registered as "Page" in this page's name
                // scope. It is looked up each time a row is created, and the lookup differs from
                // the tile template's use of this.
                tapGesture.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.NavigateToCarouselViewCommand", source: this.FindByName<Element>("Page")));
                tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                itemGrid.GestureRecognizers.Add(tapGesture);

                itemGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(160) });
                itemGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

                var picture = new CustomImageOnline();
                Grid.SetColumn(picture, 0);
                picture.SetBinding(CustomImage.ImageUrlProperty, new Binding("DisplayPicture"));
                // Setting these through CachedImage's bindable properties gives the row picture
                // the same opaque fill as the tile picture.
                picture.SetValue(CachedImage.IsOpaqueProperty, true);
                picture.SetValue(CachedImage.AspectProperty, Aspect.Fill);
                itemGrid.Children.Add(picture);

                var textLayout = new StackLayout
                {
                    Margin = new Thickness(20),
                    Spacing = 10
                };
                Grid.SetColumn(textLayout, 1);

                var nameLabel = new Label
                {
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };
                nameLabel.SetBinding(Label.TextProperty, new Binding("Name"));
                textLayout.Children.Add(nameLabel);

                itemGrid.Children.Add(textLayout);
                return itemGrid;
            });
        }
    }
}
