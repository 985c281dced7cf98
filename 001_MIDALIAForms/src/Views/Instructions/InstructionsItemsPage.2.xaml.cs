using MIDALIA.Core.Models.Instructions;
using MIDALIA.Core.ViewModels;
using MIDALIA.Forms.Controls.Lists;
using Xamarin.CommunityToolkit.Behaviors;
using Xamarin.CommunityToolkit.Converters;
using Xamarin.Forms;

namespace MIDALIA.Forms.Views.Instructions
{
    public partial class InstructionsItemsPage : ContentPage
    {
        #region Header layout

        /// <summary>
        /// Every binding is a path string resolved against the page's BindingContext, so renaming a
        /// view model property breaks it silently instead of at compile time.
        /// </summary>
        private View CreateHeader()
        {
            var invertedBoolConverter = new InvertedBoolConverter();

            var filterNameLabel = new Label();
            filterNameLabel.SetBinding(Label.TextProperty, "InstructionsFilter.SelectedFilter.Name");

            var filterTap = new TapGestureRecognizer();
            filterTap.SetBinding(TapGestureRecognizer.CommandProperty, nameof(InstructionsItemsViewModel.ToggleDropdownCommand));
            filterNameLabel.GestureRecognizers.Add(filterTap);

            // The filter name and the item count are bound to IsFromDeeplink through the inverted
            // converter, while the back button binds to it directly, so exactly one of the two
            // header modes shows at a time.
            filterNameLabel.SetBinding(IsVisibleProperty, nameof(InstructionsItemsViewModel.IsFromDeeplink), converter: invertedBoolConverter);

            var backButton = new Button();
            backButton.SetBinding(IsVisibleProperty, nameof(InstructionsItemsViewModel.IsFromDeeplink));
            backButton.SetBinding(Button.CommandProperty, nameof(InstructionsItemsViewModel.CancelCommand));

            var searchBar = new SearchBar();
            searchBar.SetBinding(SearchBar.TextProperty, "InstructionsFilter.SearchText");

            // TextChanged fires on every keystroke as well as when the bound SearchText is set
            // from the view model, so SearchTextChangedCommand runs in both cases.
            var textChangedBehavior = new EventToCommandBehavior { EventName = nameof(SearchBar.TextChanged) };
            textChangedBehavior.SetBinding(EventToCommandBehavior.CommandProperty, nameof(InstructionsItemsViewModel.SearchTextChangedCommand));
            searchBar.Behaviors.Add(textChangedBehavior);

            searchBar.SetBinding(IsVisibleProperty, nameof(InstructionsItemsViewModel.IsSearchBarVisible));

            var itemsCountLabel = new Label();
            itemsCountLabel.SetBinding(IsVisibleProperty, nameof(InstructionsItemsViewModel.IsFromDeeplink), converter: invertedBoolConverter);
            itemsCountLabel.SetBinding(Label.TextProperty, "InstructionsFilter.ItemsCount");

            var layoutButton = new Button();
            layoutButton.SetBinding(Button.CommandProperty, "LayoutManager.ListViewLayoutCommand");
            // The current ListLayout is passed as the parameter, so ListViewLayoutCommand receives
            // the layout in use when the button is tapped.
            layoutButton.SetBinding(Button.CommandParameterProperty, "LayoutManager.ListLayout");

            var tagsView = new CollectionView();
            tagsView.SetBinding(IsVisibleProperty, nameof(InstructionsItemsViewModel.ContainsTags));
            tagsView.SetBinding(ItemsView.ItemsSourceProperty, "SelectedInstruction.Tags");

            var descriptionLabel = new Label();
            // The description label shows only when the text is neither null nor empty, so an
            // instruction without a description leaves no blank row in the header.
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

        private void BindInstructionItems()
        {
            InstructionItems.SetBinding(PullToRefreshList<InstructionItem>.ListLayoutProperty, "LayoutManager.ListLayout");
            InstructionItems.SetBinding(PullToRefreshList<InstructionItem>.IsRefreshingProperty, nameof(InstructionsItemsViewModel.IsRefreshing));
            InstructionItems.SetBinding(PullToRefreshList<InstructionItem>.RefreshCommandProperty, nameof(InstructionsItemsViewModel.RefreshCommand));
            // ItemsSource takes the filtered list and DataSource takes the full source, so
            // filtering and searching change what is shown without replacing the source.
            InstructionItems.SetBinding(PullToRefreshList<InstructionItem>.ItemsSourceProperty, "InstructionsFilter.FilteredList");
            InstructionItems.SetBinding(PullToRefreshList<InstructionItem>.DataSourceProperty, "InstructionsFilter.ListSource");
            // Size, spacing and span count are one-way, so values from LayoutManager.CurrentLayout
            // reach the list but are never written back to it.
            InstructionItems.SetBinding(PullToRefreshList<InstructionItem>.ItemSizeProperty, "LayoutManager.CurrentLayout.ItemSize", BindingMode.OneWay);
            InstructionItems.SetBinding(PullToRefreshList<InstructionItem>.ItemSpacingProperty, "LayoutManager.CurrentLayout.ItemSpacing", BindingMode.OneWay);
            InstructionItems.SetBinding(PullToRefreshList<InstructionItem>.SpanCountProperty, "LayoutManager.CurrentLayout.SpanCount", BindingMode.OneWay);
        }

        #endregion Instruction items bindings
    }
}
