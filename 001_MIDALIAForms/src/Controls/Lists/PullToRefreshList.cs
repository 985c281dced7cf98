/*
 * Wraps an SfListView inside an SfPullToRefresh and lays an empty view over both in one grid cell.
 * Most public properties are bindable properties of this control, bound one way to the matching
 * property of the list or pull control, so pages bind to the wrapper only; IsRefreshing and
 * SelectedItem are bound two way. Layout, templates and item size are pushed to the list instead
 * by UpdateLayout and UpdateItemSize. These run from property callbacks, from the constructor and
 * on each size allocation. Dispose detaches the tap handler and the list's behaviors.
 */
using System;
using System.Collections;
using System.Windows.Input;
using MIDALIA.Forms.Behaviors;
using Syncfusion.ListView.XForms;
using Syncfusion.SfPullToRefresh.XForms;
using Xamarin.Forms;
using DataSource = Syncfusion.DataSource.DataSource;
using ItemTappedEventArgs = Syncfusion.ListView.XForms.ItemTappedEventArgs;
using ListViewCachingStrategy = Syncfusion.ListView.XForms.ListViewCachingStrategy;
using ListViewLayout = MIDALIA.Core.Enumerations.ListViewLayout;
using SelectionMode = Syncfusion.ListView.XForms.SelectionMode;

namespace MIDALIA.Forms.Controls.Lists
{
    /// <summary>
    /// A pull-to-refresh list of T items: in rows from LinearItemTemplate, or in SpanCount columns
    /// from GridItemTemplate, as ListViewLayout says. A tap runs ListItemCommand with the item; the
    /// rows are ListItemSize high, or share the list's height when NrOfItemsVisible is set; the
    /// empty view shows while HasItems is false.
    /// </summary>
    public class PullToRefreshList<T> : ContentView, IDisposable
    {
        public static readonly BindableProperty RefreshCommandProperty = BindableProperty.Create(nameof(RefreshCommand), typeof(ICommand), typeof(PullToRefreshList<T>));

        /// <summary>
        /// Two-way, so values the pull control sets flow back to the source, and the source can end
        /// the refresh.
        /// </summary>
        public static readonly BindableProperty IsRefreshingProperty = BindableProperty.Create(nameof(IsRefreshing), typeof(bool), typeof(PullToRefreshList<T>), false, BindingMode.TwoWay);

        /// <summary>
        /// Starts true, matching the empty view's hidden start. The callback runs only on change,
        /// so it shows the empty view exactly while HasItems is false.
        /// </summary>
        public static readonly BindableProperty HasItemsProperty = BindableProperty.Create(nameof(HasItems), typeof(bool), typeof(PullToRefreshList<T>), true,
            propertyChanged: (b, o, n) => ((PullToRefreshList<T>)b).emptyView.IsVisible = !(bool)n);

        public static readonly BindableProperty ListItemsSourceProperty = BindableProperty.Create(nameof(ListItemsSource), typeof(IEnumerable), typeof(PullToRefreshList<T>));

        /// <summary>
        /// Not bound to the list. The callback copies a new DataSource into List.DataSource and
        /// ignores null or any other value.
        /// </summary>
        public static readonly BindableProperty ListDataSourceProperty = BindableProperty.Create(nameof(ListDataSource), typeof(DataSource), typeof(PullToRefreshList<T>),
            propertyChanged: OnListDataSourceChanged);

        /// <summary>
        /// Used as the row height whenever NrOfItemsVisible is zero or less, or the control has no
        /// height yet.
        /// </summary>
        public static readonly BindableProperty ListItemSizeProperty = BindableProperty.Create(nameof(ListItemSize), typeof(double), typeof(PullToRefreshList<T>), 40d,
            propertyChanged: (b, o, n) => ((PullToRefreshList<T>)b).UpdateItemSize());

        public static readonly BindableProperty ListItemSpacingProperty = BindableProperty.Create(nameof(ListItemSpacing), typeof(Thickness), typeof(PullToRefreshList<T>), default(Thickness));

        /// <summary>
        /// Zero turns height sharing off. A positive value, fractions included, divides the
        /// control's height: 2.5 on a list 500 high gives rows of 200.
        /// </summary>
        public static readonly BindableProperty NrOfItemsVisibleProperty = BindableProperty.Create(nameof(NrOfItemsVisible), typeof(double), typeof(PullToRefreshList<T>), 0d,
            propertyChanged: (b, o, n) => ((PullToRefreshList<T>)b).UpdateItemSize());

        /// <summary>
        /// This and the next three properties share OnLayoutChanged, which rebuilds the layout
        /// manager and picks the template again. SpanCount only counts in the grid layout.
        /// </summary>
        public static readonly BindableProperty SpanCountProperty = BindableProperty.Create(nameof(SpanCount), typeof(int), typeof(PullToRefreshList<T>), 1,
            propertyChanged: OnLayoutChanged);

        public static readonly BindableProperty ListViewLayoutProperty = BindableProperty.Create(nameof(ListViewLayout), typeof(ListViewLayout), typeof(PullToRefreshList<T>), ListViewLayout.Linear,
            propertyChanged: OnLayoutChanged);

        public static readonly BindableProperty GridItemTemplateProperty = BindableProperty.Create(nameof(GridItemTemplate), typeof(DataTemplate), typeof(PullToRefreshList<T>),
            propertyChanged: OnLayoutChanged);

        public static readonly BindableProperty LinearItemTemplateProperty = BindableProperty.Create(nameof(LinearItemTemplate), typeof(DataTemplate), typeof(PullToRefreshList<T>),
            propertyChanged: OnLayoutChanged);

        public static readonly BindableProperty HeaderTemplateProperty = BindableProperty.Create(nameof(HeaderTemplate), typeof(DataTemplate), typeof(PullToRefreshList<T>));

        public static readonly BindableProperty FooterTemplateProperty = BindableProperty.Create(nameof(FooterTemplate), typeof(DataTemplate), typeof(PullToRefreshList<T>));

        public static readonly BindableProperty HeaderSizeProperty = BindableProperty.Create(nameof(HeaderSize), typeof(double), typeof(PullToRefreshList<T>), -1d);

        public static readonly BindableProperty FooterSizeProperty = BindableProperty.Create(nameof(FooterSize), typeof(double), typeof(PullToRefreshList<T>), -1d);

        public static readonly BindableProperty ListItemCommandProperty = BindableProperty.Create(nameof(ListItemCommand), typeof(ICommand), typeof(PullToRefreshList<T>));

        /// <summary>
        /// The default, RecycleTemplate, reaches the list through the one-way binding made in the
        /// constructor.
        /// </summary>
        public static readonly BindableProperty ListCachingStrategyProperty = BindableProperty.Create(nameof(ListCachingStrategy), typeof(ListViewCachingStrategy), typeof(PullToRefreshList<T>), ListViewCachingStrategy.RecycleTemplate);

        public static readonly BindableProperty LoadMoreCommandProperty = BindableProperty.Create(nameof(LoadMoreCommand), typeof(ICommand), typeof(PullToRefreshList<T>));

        public static readonly BindableProperty LoadMoreOptionProperty = BindableProperty.Create(nameof(LoadMoreOption), typeof(LoadMoreOption), typeof(PullToRefreshList<T>), LoadMoreOption.None);

        /// <summary>
        /// Two-way here and on the list binding, so a selection in the list flows back to the page,
        /// and a page value selects in the list.
        /// </summary>
        public static readonly BindableProperty SelectedItemProperty = BindableProperty.Create(nameof(SelectedItem), typeof(object), typeof(PullToRefreshList<T>), null, BindingMode.TwoWay);

        public static readonly BindableProperty SelectionBackgroundColorProperty = BindableProperty.Create(nameof(SelectionBackgroundColor), typeof(Color), typeof(PullToRefreshList<T>), Color.LightGray);

        public static readonly BindableProperty SelectionListModeProperty = BindableProperty.Create(nameof(SelectionListMode), typeof(SelectionMode), typeof(PullToRefreshList<T>), SelectionMode.Single);

        /// <summary>
        /// Input transparent, so pulls and taps pass through to the list beneath. It is added after
        /// the pull control, so it is drawn on top.
        /// </summary>
        private readonly EmptyView emptyView = new EmptyView { IsVisible = false, InputTransparent = true };

        public PullToRefreshList()
        {
            // Created first: every Bind call, UpdateLayout, UpdateItemSize and each callback reach
            // the list through this property.
            List = new SfListView();
            List.Behaviors.Add(new KeepScrollPositionAfterFilterRefreshBehavior());
            // Removed again in Dispose. The handler runs ListItemCommand.
            List.ItemTapped += OnItemTapped;
            // Each Bind makes this control the source, so the list follows whatever the page binds
            // or sets on the wrapper's property.
            Bind(List, SfListView.ItemsSourceProperty, nameof(ListItemsSource));
            Bind(List, SfListView.ItemSpacingProperty, nameof(ListItemSpacing));
            Bind(List, SfListView.HeaderTemplateProperty, nameof(HeaderTemplate));
            Bind(List, SfListView.FooterTemplateProperty, nameof(FooterTemplate));
            Bind(List, SfListView.HeaderSizeProperty, nameof(HeaderSize));
            Bind(List, SfListView.FooterSizeProperty, nameof(FooterSize));
            Bind(List, SfListView.ListViewCachingStrategyProperty, nameof(ListCachingStrategy));
            Bind(List, SfListView.LoadMoreCommandProperty, nameof(LoadMoreCommand));
            Bind(List, SfListView.LoadMoreOptionProperty, nameof(LoadMoreOption));
            Bind(List, SfListView.SelectedItemProperty, nameof(SelectedItem), BindingMode.TwoWay);
            Bind(List, SfListView.SelectionBackgroundColorProperty, nameof(SelectionBackgroundColor));
            Bind(List, SfListView.SelectionModeProperty, nameof(SelectionListMode));

            // The list becomes the pullable content. Refresh state flows through the two bindings
            // below.
            var pullToRefresh = new SfPullToRefresh { PullableContent = List };
            Bind(pullToRefresh, SfPullToRefresh.RefreshCommandProperty, nameof(RefreshCommand));
            Bind(pullToRefresh, SfPullToRefresh.IsRefreshingProperty, nameof(IsRefreshing), BindingMode.TwoWay);
            Content = new Grid { Children = { pullToRefresh, emptyView } };

            // A page that binds ListDataSource one-way-to-source gets the list's own data source.
            ListDataSource = List.DataSource;
            // Property callbacks fire only when a value changes, so the defaults (Linear, span 1,
            // size 40) reach the list only through these calls.
            UpdateLayout();
            UpdateItemSize();
        }

        /// <summary>
        /// Lets a page reach the list directly. Dispose also clears any behaviors added to it that
        /// way.
        /// </summary>
        public SfListView List { get; }

        public ICommand RefreshCommand
        {
            get => (ICommand)GetValue(RefreshCommandProperty);
            set => SetValue(RefreshCommandProperty, value);
        }

        public bool IsRefreshing
        {
            get => (bool)GetValue(IsRefreshingProperty);
            set => SetValue(IsRefreshingProperty, value);
        }

        public bool HasItems
        {
            get => (bool)GetValue(HasItemsProperty);
            set => SetValue(HasItemsProperty, value);
        }

        public IEnumerable ListItemsSource
        {
            get => (IEnumerable)GetValue(ListItemsSourceProperty);
            set => SetValue(ListItemsSourceProperty, value);
        }

        public DataSource ListDataSource
        {
            get => (DataSource)GetValue(ListDataSourceProperty);
            set => SetValue(ListDataSourceProperty, value);
        }

        public double ListItemSize
        {
            get => (double)GetValue(ListItemSizeProperty);
            set => SetValue(ListItemSizeProperty, value);
        }

        public Thickness ListItemSpacing
        {
            get => (Thickness)GetValue(ListItemSpacingProperty);
            set => SetValue(ListItemSpacingProperty, value);
        }

        public double NrOfItemsVisible
        {
            get => (double)GetValue(NrOfItemsVisibleProperty);
            set => SetValue(NrOfItemsVisibleProperty, value);
        }

        public int SpanCount
        {
            get => (int)GetValue(SpanCountProperty);
            set => SetValue(SpanCountProperty, value);
        }

        public ListViewLayout ListViewLayout
        {
            get => (ListViewLayout)GetValue(ListViewLayoutProperty);
            set => SetValue(ListViewLayoutProperty, value);
        }

        public DataTemplate GridItemTemplate
        {
            get => (DataTemplate)GetValue(GridItemTemplateProperty);
            set => SetValue(GridItemTemplateProperty, value);
        }

        public DataTemplate LinearItemTemplate
        {
            get => (DataTemplate)GetValue(LinearItemTemplateProperty);
            set => SetValue(LinearItemTemplateProperty, value);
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

        public ICommand ListItemCommand
        {
            get => (ICommand)GetValue(ListItemCommandProperty);
            set => SetValue(ListItemCommandProperty, value);
        }

        public ListViewCachingStrategy ListCachingStrategy
        {
            get => (ListViewCachingStrategy)GetValue(ListCachingStrategyProperty);
            set => SetValue(ListCachingStrategyProperty, value);
        }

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

        public object SelectedItem
        {
            get => GetValue(SelectedItemProperty);
            set => SetValue(SelectedItemProperty, value);
        }

        public Color SelectionBackgroundColor
        {
            get => (Color)GetValue(SelectionBackgroundColorProperty);
            set => SetValue(SelectionBackgroundColorProperty, value);
        }

        public SelectionMode SelectionListMode
        {
            get => (SelectionMode)GetValue(SelectionListModeProperty);
            set => SetValue(SelectionListModeProperty, value);
        }

        /// <summary>
        /// Stops the list's handlers: taps and the scroll keeping.
        /// </summary>
        public void Dispose()
        {
            // Pairs with the subscription in the constructor. Clearing removes every behavior on
            // the list, the scroll-keeping one included.
            List.ItemTapped -= OnItemTapped;
            List.Behaviors.Clear();
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            // Height is only known after layout, so the shared row size is worked out again on
            // every allocation.
            UpdateItemSize();
        }

        private void Bind(BindableObject target, BindableProperty property, string path, BindingMode mode = BindingMode.OneWay)
        {
            // The source is this control, so the path names one of its own properties. The binding
            // is OneWay unless a mode is given.
            target.SetBinding(property, new Binding(path, mode, source: this));
        }

        private static void OnListDataSourceChanged(BindableObject bindable, object oldValue, object newValue)
        {
            // The pattern match fails for null, so clearing ListDataSource leaves the list's
            // current data source in place.
            if (newValue is DataSource dataSource)
            {
                ((PullToRefreshList<T>)bindable).List.DataSource = dataSource;
            }
        }

        private static void OnLayoutChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ((PullToRefreshList<T>)bindable).UpdateLayout();
        }

        private void UpdateLayout()
        {
            var grid = ListViewLayout == ListViewLayout.Grid;
            // A new GridLayout is made on every change and takes SpanCount at that moment. Any
            // other ListViewLayout value gives a linear layout.
            List.LayoutManager = grid ? new GridLayout { SpanCount = SpanCount } : new LinearLayout();
            // A list with only the tile template shows its rows with it.
            List.ItemTemplate = grid ? GridItemTemplate : LinearItemTemplate ?? GridItemTemplate;
        }

        private void UpdateItemSize()
        {
            // Before the first layout Height is -1, so ListItemSize applies. Height 600 with
            // NrOfItemsVisible 4 gives rows 150 high; NrOfItemsVisible 0 gives ListItemSize.
            List.ItemSize = NrOfItemsVisible > 0 && Height > 0 ? Height / NrOfItemsVisible : ListItemSize;
        }

        private void OnItemTapped(object sender, ItemTappedEventArgs e)
        {
            // A null command, or CanExecute returning false, does nothing. ItemData, the tapped
            // item, is passed on as the parameter.
            if (ListItemCommand?.CanExecute(e.ItemData) == true)
            {
                ListItemCommand.Execute(e.ItemData);
            }
        }
    }
}
