// Stand-in for Syncfusion's Forms tree view (Syncfusion.SfTreeView.XForms): the bindable properties,
// events and methods that 001 and the Android renderer (002) use. The renderer shows it: it reads
// these properties, writes the selection back, raises the events through the internal Raise* members,
// and the methods reach the native view through ITreeViewDependencyService.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Syncfusion.TreeView.Engine;
using Xamarin.Forms;

namespace Syncfusion.XForms.TreeView
{
    public enum SelectionMode
    {
        None,
        Single,
        SingleDeselect,
        Multiple,
        Extended,
    }

    public enum ScrollToPosition
    {
        Start,
        MakeVisible,
        Center,
        DisplayAtBottom,
    }

    public enum ExpanderPosition
    {
        Left,
        Right,
    }

    /// <summary>
    /// What a tap expands or collapses: the expander only, or the whole node's row.
    /// </summary>
    public enum ExpandActionTarget
    {
        Expander,
        Node,
    }

    public enum TouchGesture
    {
        Tap,
        DoubleTap,
        Holding,
    }

    /// <summary>
    /// The kind of a row; every row is of the one kind.
    /// </summary>
    public enum ItemType
    {
        Unknown,
    }

    /// <summary>
    /// How a row moves when a node expands or collapses: a new child row fades in, a row below slides.
    /// </summary>
    public enum AnimationType
    {
        None,
        InsertChildNode,
        InsertNextNode,
    }

    /// <summary>
    /// Fixed: every row is ItemHeight high. Dynamic: QueryNodeSize asks each row's height, again when
    /// its template's size changes.
    /// </summary>
    public enum NodeSizeMode
    {
        Fixed,
        Dynamic,
    }

    /// <summary>
    /// The binding context of an item template: with Node (the default, as 001's templates bind
    /// Content), the node; with Item, the node's data object.
    /// </summary>
    public enum ItemTemplateContextType
    {
        Item,
        Node,
    }

    public interface ITreeItemView
    {
        double CalculateHeight();
    }

    /// <summary>
    /// The tree view's methods on its native view (the first argument of each).
    /// </summary>
    public interface ITreeViewDependencyService
    {
        void ExpandNode(object nativetreeview, TreeViewNode item);

        void CollapseNode(object nativetreeview, TreeViewNode item);

        void ExpandNodes(object nativetreeview, int level);

        void CollapseNodes(object nativetreeview, int level);

        void ExpandAll(object nativetreeview);

        void CollapseAll(object nativetreeview);

        void RefreshView(object nativetreeview, bool canResetNodeView = false);

        void BringIntoView(object nativetreeview, TreeViewNode item, bool disableAnimation, bool canExpand = false, ScrollToPosition scrollToPosition = ScrollToPosition.Start);

        void BringIntoView(object nativetreeview, object dataObject, bool disableAnimation, bool canExpand = false, ScrollToPosition scrollToPosition = ScrollToPosition.Start);

        void ResetTreeViewItems(object nativetreeview, object dataObject = null);

        ObservableCollection<TreeViewNode> GetCheckedNodes(object nativetreeview);
    }

    public class TreeViewNodeEventArgs : EventArgs
    {
        public TreeViewNode Node { get; internal set; }
    }

    public class NodeExpandingCollapsingEventArgs : TreeViewNodeEventArgs
    {
        public bool Cancel { get; set; }
    }

    /// <summary>
    /// A tap, double tap or hold on a row; Handled keeps the row from being selected.
    /// </summary>
    public class ItemTappedEventArgs : TreeViewNodeEventArgs
    {
        public Point Position { get; internal set; }

        public bool Handled { get; set; }
    }

    public class ItemSelectionChangedEventArgs : EventArgs
    {
        public IList<object> AddedItems { get; internal set; }

        public IList<object> RemovedItems { get; internal set; }
    }

    public class ItemSelectionChangingEventArgs : ItemSelectionChangedEventArgs
    {
        public bool Cancel { get; set; }
    }

    /// <summary>
    /// Asks a row's height, in pixels; the height is taken when Handled is set.
    /// </summary>
    public class QueryNodeSizeEventArgs : TreeViewNodeEventArgs
    {
        public double Height { get; set; }

        public bool Handled { get; set; }

        /// <summary>
        /// The row; CalculateHeight gives the height its content needs.
        /// </summary>
        public ITreeItemView TreeNodeInfo { get; internal set; }
    }

    public class SfTreeView : View
    {
        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(SfTreeView), null);

        public static readonly BindableProperty ChildPropertyNameProperty =
            BindableProperty.Create(nameof(ChildPropertyName), typeof(string), typeof(SfTreeView), null);

        public static readonly BindableProperty HierarchyPropertyDescriptorsProperty =
            BindableProperty.Create(nameof(HierarchyPropertyDescriptors), typeof(HierarchyPropertyDescriptors), typeof(SfTreeView), null,
                defaultValueCreator: bindable => new HierarchyPropertyDescriptors());

        public static readonly BindableProperty NodesProperty =
            BindableProperty.Create(nameof(Nodes), typeof(TreeViewNodeCollection), typeof(SfTreeView), null,
                defaultValueCreator: bindable => new TreeViewNodeCollection(null));

        public static readonly BindableProperty ItemTemplateProperty =
            BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(SfTreeView), null);

        public static readonly BindableProperty ExpanderTemplateProperty =
            BindableProperty.Create(nameof(ExpanderTemplate), typeof(DataTemplate), typeof(SfTreeView), null);

        public static readonly BindableProperty ItemTemplateContextTypeProperty =
            BindableProperty.Create(nameof(ItemTemplateContextType), typeof(ItemTemplateContextType), typeof(SfTreeView), ItemTemplateContextType.Node);

        public static readonly BindableProperty ItemHeightProperty =
            BindableProperty.Create(nameof(ItemHeight), typeof(double), typeof(SfTreeView), 40d);

        public static readonly BindableProperty IndentationProperty =
            BindableProperty.Create(nameof(Indentation), typeof(double), typeof(SfTreeView), 30d);

        public static readonly BindableProperty ExpanderWidthProperty =
            BindableProperty.Create(nameof(ExpanderWidth), typeof(double), typeof(SfTreeView), 30d);

        public static readonly BindableProperty ExpanderPositionProperty =
            BindableProperty.Create(nameof(ExpanderPosition), typeof(ExpanderPosition), typeof(SfTreeView), ExpanderPosition.Left);

        public static readonly BindableProperty ExpandActionTargetProperty =
            BindableProperty.Create(nameof(ExpandActionTarget), typeof(ExpandActionTarget), typeof(SfTreeView), ExpandActionTarget.Expander);

        public static readonly BindableProperty AutoExpandModeProperty =
            BindableProperty.Create(nameof(AutoExpandMode), typeof(AutoExpandMode), typeof(SfTreeView), AutoExpandMode.None);

        public static readonly BindableProperty NodePopulationModeProperty =
            BindableProperty.Create(nameof(NodePopulationMode), typeof(TreeNodePopulationMode), typeof(SfTreeView), TreeNodePopulationMode.OnDemand);

        public static readonly BindableProperty NotificationSubscriptionModeProperty =
            BindableProperty.Create(nameof(NotificationSubscriptionMode), typeof(NotificationSubscriptionMode), typeof(SfTreeView), NotificationSubscriptionMode.CollectionChange);

        public static readonly BindableProperty NodeSizeModeProperty =
            BindableProperty.Create(nameof(NodeSizeMode), typeof(NodeSizeMode), typeof(SfTreeView), NodeSizeMode.Fixed);

        public static readonly BindableProperty SelectionModeProperty =
            BindableProperty.Create(nameof(SelectionMode), typeof(SelectionMode), typeof(SfTreeView), SelectionMode.Single);

        public static readonly BindableProperty SelectionGestureProperty =
            BindableProperty.Create(nameof(SelectionGesture), typeof(TouchGesture), typeof(SfTreeView), TouchGesture.Tap);

        public static readonly BindableProperty FullRowSelectProperty =
            BindableProperty.Create(nameof(FullRowSelect), typeof(bool), typeof(SfTreeView), false);

        public static readonly BindableProperty SelectedItemProperty =
            BindableProperty.Create(nameof(SelectedItem), typeof(object), typeof(SfTreeView), null, BindingMode.TwoWay);

        public static readonly BindableProperty SelectedItemsProperty =
            BindableProperty.Create(nameof(SelectedItems), typeof(ObservableCollection<object>), typeof(SfTreeView), null,
                defaultValueCreator: bindable => new ObservableCollection<object>());

        public static readonly BindableProperty CurrentItemProperty =
            BindableProperty.Create(nameof(CurrentItem), typeof(object), typeof(SfTreeView), null, BindingMode.TwoWay);

        public static readonly BindableProperty SelectionBackgroundColorProperty =
            BindableProperty.Create(nameof(SelectionBackgroundColor), typeof(Color), typeof(SfTreeView), Color.FromHex("#F4F4F4"));

        public static readonly BindableProperty SelectionForegroundColorProperty =
            BindableProperty.Create(nameof(SelectionForegroundColor), typeof(Color), typeof(SfTreeView), Color.FromHex("#007CEE"));

        public static readonly BindableProperty ContentForegroundColorProperty =
            BindableProperty.Create(nameof(ContentForegroundColor), typeof(Color), typeof(SfTreeView), Color.FromHex("#414141"));

        public static readonly BindableProperty ExpanderColorProperty =
            BindableProperty.Create(nameof(ExpanderColor), typeof(Color), typeof(SfTreeView), Color.FromHex("#767676"));

        public static readonly BindableProperty IsScrollBarVisibleProperty =
            BindableProperty.Create(nameof(IsScrollBarVisible), typeof(bool), typeof(SfTreeView), true);

        public static readonly BindableProperty IsAnimationEnabledProperty =
            BindableProperty.Create(nameof(IsAnimationEnabled), typeof(bool), typeof(SfTreeView), false);

        public static readonly BindableProperty CheckBoxModeProperty =
            BindableProperty.Create(nameof(CheckBoxMode), typeof(CheckBoxMode), typeof(SfTreeView), CheckBoxMode.None);

        public static readonly BindableProperty CheckedItemsProperty =
            BindableProperty.Create(nameof(CheckedItems), typeof(ObservableCollection<object>), typeof(SfTreeView), null);

        public static readonly BindableProperty LoadOnDemandCommandProperty =
            BindableProperty.Create(nameof(LoadOnDemandCommand), typeof(ICommand), typeof(SfTreeView), null);

        public static readonly BindableProperty TapCommandProperty =
            BindableProperty.Create(nameof(TapCommand), typeof(ICommand), typeof(SfTreeView), null);

        public event EventHandler Loaded;

        public event EventHandler<ItemTappedEventArgs> ItemTapped;

        public event EventHandler<ItemTappedEventArgs> ItemDoubleTapped;

        public event EventHandler<ItemTappedEventArgs> ItemHolding;

        public event EventHandler<NodeExpandingCollapsingEventArgs> NodeExpanding;

        public event EventHandler<TreeViewNodeEventArgs> NodeExpanded;

        public event EventHandler<NodeExpandingCollapsingEventArgs> NodeCollapsing;

        public event EventHandler<TreeViewNodeEventArgs> NodeCollapsed;

        public event EventHandler<TreeViewNodeEventArgs> NodeChecked;

        public event EventHandler<ItemSelectionChangingEventArgs> SelectionChanging;

        public event EventHandler<ItemSelectionChangedEventArgs> SelectionChanged;

        public event EventHandler<QueryNodeSizeEventArgs> QueryNodeSize;

        public IEnumerable ItemsSource
        {
            get => (IEnumerable)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        /// <summary>
        /// The property of an item that holds its child items.
        /// </summary>
        public string ChildPropertyName
        {
            get => (string)GetValue(ChildPropertyNameProperty);
            set => SetValue(ChildPropertyNameProperty, value);
        }

        public HierarchyPropertyDescriptors HierarchyPropertyDescriptors
        {
            get => (HierarchyPropertyDescriptors)GetValue(HierarchyPropertyDescriptorsProperty);
            set => SetValue(HierarchyPropertyDescriptorsProperty, value);
        }

        /// <summary>
        /// The root nodes: given, when there is no ItemsSource; else made from it.
        /// </summary>
        public TreeViewNodeCollection Nodes
        {
            get => (TreeViewNodeCollection)GetValue(NodesProperty);
            set => SetValue(NodesProperty, value);
        }

        public DataTemplate ItemTemplate
        {
            get => (DataTemplate)GetValue(ItemTemplateProperty);
            set => SetValue(ItemTemplateProperty, value);
        }

        public DataTemplate ExpanderTemplate
        {
            get => (DataTemplate)GetValue(ExpanderTemplateProperty);
            set => SetValue(ExpanderTemplateProperty, value);
        }

        public ItemTemplateContextType ItemTemplateContextType
        {
            get => (ItemTemplateContextType)GetValue(ItemTemplateContextTypeProperty);
            set => SetValue(ItemTemplateContextTypeProperty, value);
        }

        public double ItemHeight
        {
            get => (double)GetValue(ItemHeightProperty);
            set => SetValue(ItemHeightProperty, value);
        }

        public double Indentation
        {
            get => (double)GetValue(IndentationProperty);
            set => SetValue(IndentationProperty, value);
        }

        public double ExpanderWidth
        {
            get => (double)GetValue(ExpanderWidthProperty);
            set => SetValue(ExpanderWidthProperty, value);
        }

        public ExpanderPosition ExpanderPosition
        {
            get => (ExpanderPosition)GetValue(ExpanderPositionProperty);
            set => SetValue(ExpanderPositionProperty, value);
        }

        public ExpandActionTarget ExpandActionTarget
        {
            get => (ExpandActionTarget)GetValue(ExpandActionTargetProperty);
            set => SetValue(ExpandActionTargetProperty, value);
        }

        public AutoExpandMode AutoExpandMode
        {
            get => (AutoExpandMode)GetValue(AutoExpandModeProperty);
            set => SetValue(AutoExpandModeProperty, value);
        }

        public TreeNodePopulationMode NodePopulationMode
        {
            get => (TreeNodePopulationMode)GetValue(NodePopulationModeProperty);
            set => SetValue(NodePopulationModeProperty, value);
        }

        public NotificationSubscriptionMode NotificationSubscriptionMode
        {
            get => (NotificationSubscriptionMode)GetValue(NotificationSubscriptionModeProperty);
            set => SetValue(NotificationSubscriptionModeProperty, value);
        }

        public NodeSizeMode NodeSizeMode
        {
            get => (NodeSizeMode)GetValue(NodeSizeModeProperty);
            set => SetValue(NodeSizeModeProperty, value);
        }

        public SelectionMode SelectionMode
        {
            get => (SelectionMode)GetValue(SelectionModeProperty);
            set => SetValue(SelectionModeProperty, value);
        }

        public TouchGesture SelectionGesture
        {
            get => (TouchGesture)GetValue(SelectionGestureProperty);
            set => SetValue(SelectionGestureProperty, value);
        }

        public bool FullRowSelect
        {
            get => (bool)GetValue(FullRowSelectProperty);
            set => SetValue(FullRowSelectProperty, value);
        }

        public object SelectedItem
        {
            get => GetValue(SelectedItemProperty);
            set => SetValue(SelectedItemProperty, value);
        }

        public ObservableCollection<object> SelectedItems
        {
            get => (ObservableCollection<object>)GetValue(SelectedItemsProperty);
            set => SetValue(SelectedItemsProperty, value);
        }

        public object CurrentItem
        {
            get => GetValue(CurrentItemProperty);
            set => SetValue(CurrentItemProperty, value);
        }

        public Color SelectionBackgroundColor
        {
            get => (Color)GetValue(SelectionBackgroundColorProperty);
            set => SetValue(SelectionBackgroundColorProperty, value);
        }

        public Color SelectionForegroundColor
        {
            get => (Color)GetValue(SelectionForegroundColorProperty);
            set => SetValue(SelectionForegroundColorProperty, value);
        }

        public Color ContentForegroundColor
        {
            get => (Color)GetValue(ContentForegroundColorProperty);
            set => SetValue(ContentForegroundColorProperty, value);
        }

        public Color ExpanderColor
        {
            get => (Color)GetValue(ExpanderColorProperty);
            set => SetValue(ExpanderColorProperty, value);
        }

        public bool IsScrollBarVisible
        {
            get => (bool)GetValue(IsScrollBarVisibleProperty);
            set => SetValue(IsScrollBarVisibleProperty, value);
        }

        public bool IsAnimationEnabled
        {
            get => (bool)GetValue(IsAnimationEnabledProperty);
            set => SetValue(IsAnimationEnabledProperty, value);
        }

        public CheckBoxMode CheckBoxMode
        {
            get => (CheckBoxMode)GetValue(CheckBoxModeProperty);
            set => SetValue(CheckBoxModeProperty, value);
        }

        public ObservableCollection<object> CheckedItems
        {
            get => (ObservableCollection<object>)GetValue(CheckedItemsProperty);
            set => SetValue(CheckedItemsProperty, value);
        }

        /// <summary>
        /// Run with the node, in place of expanding it, when it can run.
        /// </summary>
        public ICommand LoadOnDemandCommand
        {
            get => (ICommand)GetValue(LoadOnDemandCommandProperty);
            set => SetValue(LoadOnDemandCommandProperty, value);
        }

        /// <summary>
        /// Run on each tap on a row, with the ItemTapped event's arguments.
        /// </summary>
        public ICommand TapCommand
        {
            get => (ICommand)GetValue(TapCommandProperty);
            set => SetValue(TapCommandProperty, value);
        }

        /// <summary>
        /// The visual the renderer shows it with.
        /// </summary>
        public IVisual ActualVisual { get; set; }

        /// <summary>
        /// The native view that shows it: the renderer sets it, and the methods act on it.
        /// </summary>
        internal object NativeObject { get; set; }

        /// <summary>
        /// With no ITreeViewDependencyService registered, Native is null, so in this stub each
        /// method below does nothing and GetCheckedNodes gives an empty collection; Syncfusion's
        /// tree view expands, collapses, refreshes and scrolls its own nodes.
        /// </summary>
        private static ITreeViewDependencyService Native => DependencyService.Get<ITreeViewDependencyService>();

        public void ExpandNode(TreeViewNode node) => Native?.ExpandNode(NativeObject, node);

        public void CollapseNode(TreeViewNode node) => Native?.CollapseNode(NativeObject, node);

        public void ExpandNodes(int level) => Native?.ExpandNodes(NativeObject, level);

        public void CollapseNodes(int level) => Native?.CollapseNodes(NativeObject, level);

        public void ExpandAll() => Native?.ExpandAll(NativeObject);

        public void CollapseAll() => Native?.CollapseAll(NativeObject);

        public void RefreshView() => Native?.RefreshView(NativeObject);

        /// <summary>
        /// Scrolls the row of the node, or of the item, into view; with canExpand, expands its
        /// parents first if they hide it.
        /// </summary>
        public void BringIntoView(object item, bool disableAnimation = false, bool canExpand = false, ScrollToPosition position = ScrollToPosition.Start)
        {
            if (item is TreeViewNode node)
                Native?.BringIntoView(NativeObject, node, disableAnimation, canExpand, position);
            else
                Native?.BringIntoView(NativeObject, item, disableAnimation, canExpand, position);
        }

        public void ResetTreeViewItems(object item = null) => Native?.ResetTreeViewItems(NativeObject, item);

        public ObservableCollection<TreeViewNode> GetCheckedNodes() => Native?.GetCheckedNodes(NativeObject) ?? new ObservableCollection<TreeViewNode>();

        internal void RaiseTreeViewLoadedEvent() => Loaded?.Invoke(this, EventArgs.Empty);

        internal void RaiseNodeCheckedEvent(TreeViewNode node) => NodeChecked?.Invoke(this, new TreeViewNodeEventArgs { Node = node });

        internal bool RaiseNodeExpandingEvent(TreeViewNode node) => RaiseCancelable(NodeExpanding, node);

        internal void RaiseNodeExpandedEvent(TreeViewNode node) => NodeExpanded?.Invoke(this, new TreeViewNodeEventArgs { Node = node });

        internal bool RaiseNodeCollapsingEvent(TreeViewNode node) => RaiseCancelable(NodeCollapsing, node);

        internal void RaiseNodeCollapsedEvent(TreeViewNode node) => NodeCollapsed?.Invoke(this, new TreeViewNodeEventArgs { Node = node });

        internal bool RaiseSelectionChangingEvent(IList<object> addedItems, IList<object> removedItems)
        {
            var e = new ItemSelectionChangingEventArgs { AddedItems = addedItems, RemovedItems = removedItems };
            SelectionChanging?.Invoke(this, e);
            return !e.Cancel;
        }

        internal void RaiseSelectionChangedEvent(IList<object> addedItems, IList<object> removedItems) =>
            SelectionChanged?.Invoke(this, new ItemSelectionChangedEventArgs { AddedItems = addedItems, RemovedItems = removedItems });

        /// <summary>
        /// Raises ItemTapped and runs TapCommand; false when a handler handled the tap.
        /// </summary>
        internal bool RaiseItemTapped(TreeViewNode node, Point position)
        {
            var e = RaiseItemEvent(ItemTapped, node, position);
            if (TapCommand?.CanExecute(e) == true)
                TapCommand.Execute(e);
            return !e.Handled;
        }

        internal bool RaiseItemDoubleTapped(TreeViewNode node, Point position) => !RaiseItemEvent(ItemDoubleTapped, node, position).Handled;

        internal bool RaiseItemHolding(TreeViewNode node, Point position) => !RaiseItemEvent(ItemHolding, node, position).Handled;

        internal void RaiseQueryNodeSize(QueryNodeSizeEventArgs e) => QueryNodeSize?.Invoke(this, e);

        internal bool CanQueryNodeSize() => NodeSizeMode == NodeSizeMode.Dynamic;

        internal void RaiseLoadOnDemandCommand(TreeViewNode node) => LoadOnDemandCommand.Execute(node);

        private bool RaiseCancelable(EventHandler<NodeExpandingCollapsingEventArgs> handler, TreeViewNode node)
        {
            var e = new NodeExpandingCollapsingEventArgs { Node = node };
            handler?.Invoke(this, e);
            return !e.Cancel;
        }

        private ItemTappedEventArgs RaiseItemEvent(EventHandler<ItemTappedEventArgs> handler, TreeViewNode node, Point position)
        {
            var e = new ItemTappedEventArgs { Node = node, Position = position };
            handler?.Invoke(this, e);
            return e;
        }
    }
}
