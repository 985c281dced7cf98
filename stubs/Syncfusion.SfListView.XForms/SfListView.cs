// Stand-in for Syncfusion's SfListView (Syncfusion.SfListView.XForms): a scrolling list built from
// plain Xamarin.Forms views, with only the members this app uses.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;

namespace Syncfusion.ListView.XForms
{
    /// <summary>
    /// Shows one item view per item of DataSource.DisplayItems, made from ItemTemplate (or
    /// SelectedItemTemplate for a selected item), between the header and the footer; in one line
    /// along Orientation, or in rows of SpanCount when LayoutManager is a GridLayout. Setting
    /// ItemsSource sets DataSource.Source. It is a Grid, as callers set Grid and Layout
    /// properties on it.
    /// </summary>
    public class SfListView : Grid
    {
        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(SfListView), default(IEnumerable),
                propertyChanged: OnItemsSourceChanged);

        public static readonly BindableProperty DataSourceProperty =
            BindableProperty.Create(nameof(DataSource), typeof(Syncfusion.DataSource.DataSource), typeof(SfListView), default(Syncfusion.DataSource.DataSource),
                propertyChanged: OnDataSourceChanged);

        public static readonly BindableProperty ItemTemplateProperty =
            BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(SfListView), default(DataTemplate),
                propertyChanged: (b, o, n) => ((SfListView)b).RefreshListViewItem());

        public static readonly BindableProperty SelectedItemTemplateProperty =
            BindableProperty.Create(nameof(SelectedItemTemplate), typeof(DataTemplate), typeof(SfListView), default(DataTemplate),
                propertyChanged: OnItemLookChanged);

        public static readonly BindableProperty HeaderTemplateProperty =
            BindableProperty.Create(nameof(HeaderTemplate), typeof(DataTemplate), typeof(SfListView), default(DataTemplate),
                propertyChanged: (b, o, n) => ((SfListView)b).Inflate(((SfListView)b).header, (DataTemplate)n));

        public static readonly BindableProperty FooterTemplateProperty =
            BindableProperty.Create(nameof(FooterTemplate), typeof(DataTemplate), typeof(SfListView), default(DataTemplate),
                propertyChanged: (b, o, n) => ((SfListView)b).Inflate(((SfListView)b).footer, (DataTemplate)n));

        public static readonly BindableProperty HeaderSizeProperty =
            BindableProperty.Create(nameof(HeaderSize), typeof(double), typeof(SfListView), -1.0,
                propertyChanged: OnLayoutChanged);

        public static readonly BindableProperty FooterSizeProperty =
            BindableProperty.Create(nameof(FooterSize), typeof(double), typeof(SfListView), -1.0,
                propertyChanged: OnLayoutChanged);

        public static readonly BindableProperty IsStickyFooterProperty =
            BindableProperty.Create(nameof(IsStickyFooter), typeof(bool), typeof(SfListView), false,
                propertyChanged: OnLayoutChanged);

        public static readonly BindableProperty SelectedItemProperty =
            BindableProperty.Create(nameof(SelectedItem), typeof(object), typeof(SfListView), default(object), BindingMode.TwoWay,
                propertyChanged: OnSelectedItemChanged);

        public static readonly BindableProperty SelectionModeProperty =
            BindableProperty.Create(nameof(SelectionMode), typeof(SelectionMode), typeof(SfListView), SelectionMode.Single);

        public static readonly BindableProperty SelectionBackgroundColorProperty =
            BindableProperty.Create(nameof(SelectionBackgroundColor), typeof(Color), typeof(SfListView), Color.LightGray,
                propertyChanged: OnItemLookChanged);

        public static readonly BindableProperty SelectionChangedCommandProperty =
            BindableProperty.Create(nameof(SelectionChangedCommand), typeof(ICommand), typeof(SfListView), default(ICommand));

        public static readonly BindableProperty TapCommandProperty =
            BindableProperty.Create(nameof(TapCommand), typeof(ICommand), typeof(SfListView), default(ICommand));

        public static readonly BindableProperty ItemSizeProperty =
            BindableProperty.Create(nameof(ItemSize), typeof(double), typeof(SfListView), 40.0,
                propertyChanged: OnLayoutChanged);

        public static readonly BindableProperty ItemSpacingProperty =
            BindableProperty.Create(nameof(ItemSpacing), typeof(Thickness), typeof(SfListView), default(Thickness),
                propertyChanged: OnLayoutChanged);

        public static readonly BindableProperty AutoFitModeProperty =
            BindableProperty.Create(nameof(AutoFitMode), typeof(AutoFitMode), typeof(SfListView), AutoFitMode.None,
                propertyChanged: OnLayoutChanged);

        public static readonly BindableProperty OrientationProperty =
            BindableProperty.Create(nameof(Orientation), typeof(Orientation), typeof(SfListView), Orientation.Vertical,
                propertyChanged: OnLayoutChanged);

        public static readonly BindableProperty LayoutManagerProperty =
            BindableProperty.Create(nameof(LayoutManager), typeof(LayoutBase), typeof(SfListView), default(LayoutBase),
                propertyChanged: OnLayoutChanged);

        public static readonly BindableProperty ItemsLayoutProperty =
            BindableProperty.Create(nameof(ItemsLayout), typeof(ListViewLayout), typeof(SfListView), default(ListViewLayout),
                propertyChanged: OnLayoutChanged);

        /// <summary>
        /// Only stored: this stub makes and keeps one item view for every shown item, unlike
        /// Syncfusion's SfListView, which creates views only for the visible rows and reuses them
        /// as it scrolls.
        /// </summary>
        public static readonly BindableProperty ListViewCachingStrategyProperty =
            BindableProperty.Create(nameof(ListViewCachingStrategy), typeof(ListViewCachingStrategy), typeof(SfListView), ListViewCachingStrategy.RecycleTemplate);

        public static readonly BindableProperty ItemTemplateContextTypeProperty =
            BindableProperty.Create(nameof(ItemTemplateContextType), typeof(ItemTemplateContextType), typeof(SfListView), ItemTemplateContextType.Item);

        public static readonly BindableProperty IsScrollBarVisibleProperty =
            BindableProperty.Create(nameof(IsScrollBarVisible), typeof(bool), typeof(SfListView), true,
                propertyChanged: OnLayoutChanged);

        public static readonly BindableProperty IsBusyProperty =
            BindableProperty.Create(nameof(IsBusy), typeof(bool), typeof(SfListView), false,
                propertyChanged: (b, o, n) => ((SfListView)b).busyIndicator.IsVisible = ((SfListView)b).busyIndicator.IsRunning = (bool)n);

        public static readonly BindableProperty LoadMoreCommandProperty =
            BindableProperty.Create(nameof(LoadMoreCommand), typeof(ICommand), typeof(SfListView), default(ICommand));

        public static readonly BindableProperty LoadMoreOptionProperty =
            BindableProperty.Create(nameof(LoadMoreOption), typeof(LoadMoreOption), typeof(SfListView), LoadMoreOption.None);

        /// <summary>
        /// LoadMorePosition is only stored and no load-more view is shown; Syncfusion shows its
        /// load-more indicator at that position.
        /// </summary>
        public static readonly BindableProperty LoadMorePositionProperty =
            BindableProperty.Create(nameof(LoadMorePosition), typeof(LoadMorePosition), typeof(SfListView), LoadMorePosition.Bottom);

        readonly ExtendedScrollView scrollView = new ExtendedScrollView();
        readonly StackLayout body = new StackLayout { Spacing = 0 };
        readonly Grid panel = new Grid { RowSpacing = 0, ColumnSpacing = 0 };
        readonly ContentView header = new ContentView { IsVisible = false };
        readonly ContentView footer = new ContentView { IsVisible = false };
        readonly ActivityIndicator busyIndicator = new ActivityIndicator { IsVisible = false };
        List<ItemView> itemViews = new List<ItemView>();

        public SfListView()
        {
            body.Children.Add(header);
            body.Children.Add(panel);
            body.Children.Add(busyIndicator);
            scrollView.Content = body;
            scrollView.Scrolled += OnScrolled;
            RowSpacing = 0;
            RowDefinitions.Add(new RowDefinition());
            RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            Children.Add(scrollView);
            DataSource = new Syncfusion.DataSource.DataSource();
        }

        public event EventHandler<ItemTappedEventArgs> ItemTapped;

        /// <summary>
        /// Raised for each row when the rows are laid out: the items, then the header and the footer.
        /// </summary>
        public event EventHandler<QueryItemSizeEventArgs> QueryItemSize;

        public IEnumerable ItemsSource
        {
            get => (IEnumerable)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public Syncfusion.DataSource.DataSource DataSource
        {
            get => (Syncfusion.DataSource.DataSource)GetValue(DataSourceProperty);
            set => SetValue(DataSourceProperty, value);
        }

        public DataTemplate ItemTemplate
        {
            get => (DataTemplate)GetValue(ItemTemplateProperty);
            set => SetValue(ItemTemplateProperty, value);
        }

        public DataTemplate SelectedItemTemplate
        {
            get => (DataTemplate)GetValue(SelectedItemTemplateProperty);
            set => SetValue(SelectedItemTemplateProperty, value);
        }

        public DataTemplate HeaderTemplate
        {
            get => (DataTemplate)GetValue(HeaderTemplateProperty);
            set => SetValue(HeaderTemplateProperty, value);
        }

        public DataTemplate FooterTemplate
        {
            get => (DataTemplate)GetValue(FooterTemplateProperty);
            set => SetValue(FooterTemplateProperty, value);
        }

        public double HeaderSize
        {
            get => (double)GetValue(HeaderSizeProperty);
            set => SetValue(HeaderSizeProperty, value);
        }

        public double FooterSize
        {
            get => (double)GetValue(FooterSizeProperty);
            set => SetValue(FooterSizeProperty, value);
        }

        /// <summary>
        /// Keeps the footer below the scrolling rows instead of after the last row.
        /// </summary>
        public bool IsStickyFooter
        {
            get => (bool)GetValue(IsStickyFooterProperty);
            set => SetValue(IsStickyFooterProperty, value);
        }

        public object SelectedItem
        {
            get => GetValue(SelectedItemProperty);
            set => SetValue(SelectedItemProperty, value);
        }

        /// <summary>
        /// The selected items; SelectedItem is the last one selected.
        /// </summary>
        public ObservableCollection<object> SelectedItems { get; } = new ObservableCollection<object>();

        public SelectionMode SelectionMode
        {
            get => (SelectionMode)GetValue(SelectionModeProperty);
            set => SetValue(SelectionModeProperty, value);
        }

        public Color SelectionBackgroundColor
        {
            get => (Color)GetValue(SelectionBackgroundColorProperty);
            set => SetValue(SelectionBackgroundColorProperty, value);
        }

        /// <summary>
        /// Runs with the tapped item when a tap changes the selection.
        /// </summary>
        public ICommand SelectionChangedCommand
        {
            get => (ICommand)GetValue(SelectionChangedCommandProperty);
            set => SetValue(SelectionChangedCommandProperty, value);
        }

        /// <summary>
        /// Runs with the ItemTappedEventArgs of each tap.
        /// </summary>
        public ICommand TapCommand
        {
            get => (ICommand)GetValue(TapCommandProperty);
            set => SetValue(TapCommandProperty, value);
        }

        /// <summary>
        /// The height of a row, or its width in a horizontal list.
        /// </summary>
        public double ItemSize
        {
            get => (double)GetValue(ItemSizeProperty);
            set => SetValue(ItemSizeProperty, value);
        }

        public Thickness ItemSpacing
        {
            get => (Thickness)GetValue(ItemSpacingProperty);
            set => SetValue(ItemSpacingProperty, value);
        }

        /// <summary>
        /// Other than None, each row takes the size its item view asks for.
        /// </summary>
        public AutoFitMode AutoFitMode
        {
            get => (AutoFitMode)GetValue(AutoFitModeProperty);
            set => SetValue(AutoFitModeProperty, value);
        }

        public Orientation Orientation
        {
            get => (Orientation)GetValue(OrientationProperty);
            set => SetValue(OrientationProperty, value);
        }

        public LayoutBase LayoutManager
        {
            get => (LayoutBase)GetValue(LayoutManagerProperty);
            set => SetValue(LayoutManagerProperty, value);
        }

        /// <summary>
        /// When set, its Orientation is the list's.
        /// </summary>
        public ListViewLayout ItemsLayout
        {
            get => (ListViewLayout)GetValue(ItemsLayoutProperty);
            set => SetValue(ItemsLayoutProperty, value);
        }

        public ListViewCachingStrategy ListViewCachingStrategy
        {
            get => (ListViewCachingStrategy)GetValue(ListViewCachingStrategyProperty);
            set => SetValue(ListViewCachingStrategyProperty, value);
        }

        public ItemTemplateContextType ItemTemplateContextType
        {
            get => (ItemTemplateContextType)GetValue(ItemTemplateContextTypeProperty);
            set => SetValue(ItemTemplateContextTypeProperty, value);
        }

        public bool IsScrollBarVisible
        {
            get => (bool)GetValue(IsScrollBarVisibleProperty);
            set => SetValue(IsScrollBarVisibleProperty, value);
        }

        /// <summary>
        /// Shows a busy indicator after the last row.
        /// </summary>
        public bool IsBusy
        {
            get => (bool)GetValue(IsBusyProperty);
            set => SetValue(IsBusyProperty, value);
        }

        /// <summary>
        /// Runs when the list is scrolled to its end while LoadMoreOption is AutoOnScroll and the
        /// list is not busy.
        /// </summary>
        public ICommand LoadMoreCommand
        {
            get => (ICommand)GetValue(LoadMoreCommandProperty);
            set => SetValue(LoadMoreCommandProperty, value);
        }

        public LoadMoreOption LoadMoreOption
        {
            get => (LoadMoreOption)GetValue(LoadMoreOptionProperty);
            set => SetValue(LoadMoreOptionProperty, value);
        }

        public LoadMorePosition LoadMorePosition
        {
            get => (LoadMorePosition)GetValue(LoadMorePositionProperty);
            set => SetValue(LoadMorePositionProperty, value);
        }

        internal ExtendedScrollView ScrollView => scrollView;

        public static ListViewCachingStrategy GetListViewCachingStrategy(BindableObject bindable)
        {
            return (ListViewCachingStrategy)bindable.GetValue(ListViewCachingStrategyProperty);
        }

        public static void SetListViewCachingStrategy(BindableObject bindable, ListViewCachingStrategy value)
        {
            bindable.SetValue(ListViewCachingStrategyProperty, value);
        }

        /// <summary>
        /// Scrolls the rows to the vertical offset y.
        /// </summary>
        public void ScrollTo(double y, bool animated)
        {
            ((IScrollViewController)scrollView).SetScrolledPosition(scrollView.ScrollX, y);
        }

        /// <summary>
        /// Makes every item view anew from its template.
        /// </summary>
        public void RefreshListViewItem()
        {
            foreach (var itemView in itemViews)
            {
                itemView.Template = null;
            }
            UpdateItemViews();
        }

        /// <summary>
        /// Lays the rows out again, asking QueryItemSize anew.
        /// </summary>
        public void RefreshView()
        {
            Arrange();
        }

        static void OnItemsSourceChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var listView = (SfListView)bindable;
            if (listView.DataSource != null)
            {
                listView.DataSource.Source = (IEnumerable)newValue;
            }
            else
            {
                listView.SyncItems();
            }
        }

        static void OnDataSourceChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var listView = (SfListView)bindable;
            if (oldValue is Syncfusion.DataSource.DataSource oldSource)
            {
                oldSource.CollectionChanged -= listView.OnDisplayItemsChanged;
            }
            if (newValue is Syncfusion.DataSource.DataSource newSource)
            {
                newSource.CollectionChanged += listView.OnDisplayItemsChanged;
                if (newSource.Source == null && listView.ItemsSource != null)
                {
                    newSource.Source = listView.ItemsSource;
                    return;
                }
            }
            listView.SyncItems();
        }

        static void OnSelectedItemChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var listView = (SfListView)bindable;
            if (newValue == null)
            {
                listView.SelectedItems.Clear();
            }
            else if (!listView.SelectedItems.Contains(newValue))
            {
                if (listView.SelectionMode != SelectionMode.Multiple)
                {
                    listView.SelectedItems.Clear();
                }
                listView.SelectedItems.Add(newValue);
            }
            listView.UpdateItemViews();
        }

        static void OnItemLookChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ((SfListView)bindable).UpdateItemViews();
        }

        static void OnLayoutChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ((SfListView)bindable).Arrange();
        }

        void OnDisplayItemsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            SyncItems();
        }

        /// <summary>
        /// Keeps one item view per shown item: views of items still shown are kept, new items get
        /// new views.
        /// </summary>
        void SyncItems()
        {
            var items = (IEnumerable)DataSource?.DisplayItems ?? ItemsSource ?? Array.Empty<object>();
            var oldViews = itemViews;
            itemViews = new List<ItemView>();
            foreach (var item in items)
            {
                var index = oldViews.FindIndex(view => Equals(view.Item, item));
                ItemView itemView;
                if (index >= 0)
                {
                    itemView = oldViews[index];
                    oldViews.RemoveAt(index);
                }
                else
                {
                    itemView = new ItemView();
                    var tap = new TapGestureRecognizer();
                    tap.Tapped += (s, e) => OnItemTapped(itemView.Item);
                    itemView.GestureRecognizers.Add(tap);
                }
                itemView.Item = itemView.BindingContext = item;
                itemViews.Add(itemView);
            }
            UpdateItemViews();
            Arrange();
        }

        /// <summary>
        /// Gives each item view the look of its selection state: its template and background.
        /// </summary>
        void UpdateItemViews()
        {
            foreach (var itemView in itemViews)
            {
                var selected = SelectedItems.Contains(itemView.Item);
                var template = selected && SelectedItemTemplate != null ? SelectedItemTemplate : ItemTemplate;
                if (template is DataTemplateSelector selector)
                {
                    template = selector.SelectTemplate(itemView.Item, this);
                }
                if (itemView.Template != template || itemView.Content == null)
                {
                    itemView.Template = template;
                    itemView.Content = template == null
                        ? new Label { Text = itemView.Item?.ToString() }
                        : Create(template, itemView.Item);
                }
                itemView.BackgroundColor = selected ? SelectionBackgroundColor : Color.Default;
            }
        }

        void Inflate(ContentView holder, DataTemplate template)
        {
            holder.Content = template == null ? null : Create(template, null);
            holder.IsVisible = template != null;
        }

        /// <summary>
        /// The view of a template: its content, or the View of its ViewCell.
        /// </summary>
        static View Create(DataTemplate template, object item)
        {
            var content = template.CreateContent();
            if (content is ViewCell cell)
            {
                if (item != null)
                {
                    cell.BindingContext = item;
                }
                return cell.View;
            }
            return (View)content;
        }

        /// <summary>
        /// Places the header, the item views and the footer, with the row sizes.
        /// </summary>
        void Arrange()
        {
            var horizontal = (ItemsLayout?.Orientation ?? Orientation) == Orientation.Horizontal;
            // In a horizontal list a GridLayout's SpanCount is ignored and the items stay in one
            // line, whereas Syncfusion's grid layout then fills SpanCount rows.
            var span = !horizontal && LayoutManager is GridLayout grid ? Math.Max(1, grid.SpanCount) : 1;
            scrollView.Orientation = horizontal ? ScrollOrientation.Horizontal : ScrollOrientation.Vertical;
            scrollView.VerticalScrollBarVisibility = scrollView.HorizontalScrollBarVisibility =
                IsScrollBarVisible ? ScrollBarVisibility.Default : ScrollBarVisibility.Never;
            body.Orientation = horizontal ? StackOrientation.Horizontal : StackOrientation.Vertical;

            panel.Children.Clear();
            panel.RowDefinitions.Clear();
            panel.ColumnDefinitions.Clear();
            for (var i = 0; i < itemViews.Count; i++)
            {
                var itemView = itemViews[i];
                itemView.Padding = ItemSpacing;
                var size = AutoFitMode == AutoFitMode.None ? ItemSize : -1;
                size = QuerySize(itemView.Item, ItemType.Record, size);
                var length = size < 0 ? GridLength.Auto : new GridLength(size);
                if (horizontal)
                {
                    panel.ColumnDefinitions.Add(new ColumnDefinition { Width = length });
                    panel.Children.Add(itemView, i, 0);
                }
                else
                {
                    if (i % span == 0)
                    {
                        panel.RowDefinitions.Add(new RowDefinition { Height = length });
                    }
                    panel.Children.Add(itemView, i % span, i / span);
                }
            }
            for (var column = 0; !horizontal && column < span; column++)
            {
                panel.ColumnDefinitions.Add(new ColumnDefinition());
            }

            SetSize(header, QuerySize(null, ItemType.Header, HeaderSize), horizontal);
            SetSize(footer, QuerySize(null, ItemType.Footer, FooterSize), horizontal);
            ((Layout<View>)footer.Parent)?.Children.Remove(footer);
            if (IsStickyFooter)
            {
                Children.Add(footer, 0, 1);
            }
            else
            {
                body.Children.Add(footer);
            }
        }

        double QuerySize(object item, ItemType itemType, double size)
        {
            if (QueryItemSize == null)
            {
                return size;
            }
            var args = new QueryItemSizeEventArgs(item, itemType, size);
            QueryItemSize(this, args);
            return args.Handled ? args.ItemSize : size;
        }

        static void SetSize(View view, double size, bool horizontal)
        {
            view.WidthRequest = horizontal ? size : -1;
            view.HeightRequest = horizontal ? -1 : size;
        }

        /// <summary>
        /// Updates the selection as SelectionMode says, then raises ItemTapped and runs TapCommand.
        /// </summary>
        void OnItemTapped(object item)
        {
            if (SelectionMode != SelectionMode.None)
            {
                var changed = true;
                if (SelectionMode == SelectionMode.Multiple && SelectedItems.Contains(item))
                {
                    SelectedItems.Remove(item);
                    SelectedItem = SelectedItems.LastOrDefault();
                }
                else if (SelectionMode == SelectionMode.Multiple)
                {
                    SelectedItems.Add(item);
                    SelectedItem = item;
                }
                else
                {
                    changed = !Equals(SelectedItem, item);
                    SelectedItem = item;
                }
                UpdateItemViews();
                if (changed && SelectionChangedCommand?.CanExecute(item) == true)
                {
                    SelectionChangedCommand.Execute(item);
                }
            }

            var args = new ItemTappedEventArgs(item);
            ItemTapped?.Invoke(this, args);
            if (TapCommand?.CanExecute(args) == true)
            {
                TapCommand.Execute(args);
            }
        }

        void OnScrolled(object sender, ScrolledEventArgs e)
        {
            var atEnd = scrollView.Orientation == ScrollOrientation.Horizontal
                ? e.ScrollX >= scrollView.ContentSize.Width - scrollView.Width - 1
                : e.ScrollY >= scrollView.ContentSize.Height - scrollView.Height - 1;
            if (atEnd && LoadMoreOption == LoadMoreOption.AutoOnScroll && !IsBusy && LoadMoreCommand?.CanExecute(null) == true)
            {
                LoadMoreCommand.Execute(null);
            }
        }

        sealed class ItemView : ContentView
        {
            public object Item;
            public DataTemplate Template;
        }
    }

    /// <summary>
    /// The scroller of an SfListView's rows.
    /// </summary>
    public class ExtendedScrollView : ScrollView
    {
    }
}

namespace Syncfusion.ListView.XForms.Control.Helpers
{
    public static class SfListViewHelper
    {
        /// <summary>
        /// Syncfusion's helper is an extension method called as listView.GetScrollView(); this one
        /// has no this modifier, so it must be called as SfListViewHelper.GetScrollView(listView).
        /// </summary>
        public static ExtendedScrollView GetScrollView(SfListView listView)
        {
            return listView.ScrollView;
        }
    }
}
