// Stand-in for Syncfusion's tree view engine (Syncfusion.TreeView.Engine): nodes made from the items
// of a source and, through the child property, from their children, or taken as given; their levels
// and expanded state; the rows they show (TopLevelNode); and the notifications that the Android view
// (002) takes through ITreeCollectionView when a node or a node collection changes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Input;

namespace Syncfusion.TreeView.Engine
{
    public enum AutoExpandMode
    {
        None,
    }

    public enum TreeNodePopulationMode
    {
        OnDemand,
        Instant,
    }

    /// <summary>
    /// What the engine follows: the changes of the collections it made nodes from.
    /// </summary>
    public enum NotificationSubscriptionMode
    {
        CollectionChange,
    }

    public enum CheckBoxMode
    {
        None,
        Independent,
        Recursive,
    }

    public enum PropertyChangeNotificationSource
    {
        Node,
    }

    /// <summary>
    /// Child properties by item type; 002 only creates it.
    /// </summary>
    public class HierarchyPropertyDescriptors
    {
    }

    /// <summary>
    /// The view the engine tells of changes.
    /// </summary>
    public interface ITreeCollectionView
    {
        string ChildPropertyName { get; }

        ICommand LoadOnDemandCommand { get; set; }

        CheckBoxMode CheckBoxMode { get; set; }

        void RaiseNodeCheckedEvent(TreeViewNode treeViewNode);

        void Node_PropertyChanged(TreeViewNode node, PropertyChangeNotificationSource notificationSource, PropertyChangedEventArgs e);

        /// <summary>
        /// Not called here: the engine follows collections, not the items' properties that hold them.
        /// </summary>
        void ChildItemsSourceChanged(TreeViewNode node, int oldChildNodesCount, int newChildNodesCount, PropertyChangedEventArgs e);

        /// <summary>
        /// Rows were added, removed or moved: the event's indexes are rows, and count is the rows
        /// the changed nodes take.
        /// </summary>
        void Node_CollectionChanged(TreeViewNode parentNode, int count, NotifyCollectionChangedEventArgs e);
    }

    public class TreeViewNode : INotifyPropertyChanged
    {
        private object content;
        private bool isExpanded;
        private bool hasChildNodes;
        private bool showExpanderAnimation;
        private bool? isChecked = false;

        public TreeViewNode() => ChildNodes = new TreeViewNodeCollection(this);

        public event PropertyChangedEventHandler PropertyChanged;

        public object Content
        {
            get => content;
            set => Set(ref content, value);
        }

        public TreeViewNode ParentNode { get; internal set; }

        public TreeViewNodeCollection ChildNodes { get; }

        /// <summary>
        /// 0 for a root node, one more for each parent.
        /// </summary>
        public int Level => ParentNode == null ? 0 : ParentNode.Level + 1;

        public bool IsExpanded
        {
            get => isExpanded;
            set => Set(ref isExpanded, value);
        }

        /// <summary>
        /// True when the node has child nodes, or is said to have some still to load.
        /// </summary>
        public bool HasChildNodes
        {
            get => hasChildNodes || ChildNodes.Count > 0;
            set => Set(ref hasChildNodes, value);
        }

        public bool ShowExpanderAnimation
        {
            get => showExpanderAnimation;
            set => Set(ref showExpanderAnimation, value);
        }

        public bool? IsChecked
        {
            get => isChecked;
            set => Set(ref isChecked, value);
        }

        public bool IsSelected { get; set; }

        /// <summary>
        /// The rows its descendants take while it is expanded; none while it is collapsed.
        /// </summary>
        public int VisibleNodesCount => IsExpanded ? GetYAmountCacheOfCollaspedNode() : 0;

        /// <summary>
        /// The rows it takes: its own and its descendants' when it is expanded.
        /// </summary>
        public int GetYAmountCache() => 1 + VisibleNodesCount;

        /// <summary>
        /// The rows its descendants take when it is expanded.
        /// </summary>
        public int GetYAmountCacheOfCollaspedNode() => ChildNodes.Sum(node => node.GetYAmountCache());

        private void Set<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            if (Equals(field, value))
                return;
            field = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    /// <summary>
    /// The child nodes of a node, or the root nodes when the node is null. Clearing removes the nodes
    /// one by one, so that each removal is told.
    /// </summary>
    public class TreeViewNodeCollection : ObservableCollection<TreeViewNode>
    {
        public TreeViewNodeCollection(TreeViewNode parent) => Parent = parent;

        internal TreeViewNode Parent { get; }

        protected override void InsertItem(int index, TreeViewNode item)
        {
            item.ParentNode = Parent;
            base.InsertItem(index, item);
        }

        protected override void ClearItems()
        {
            while (Count > 0)
                RemoveAt(Count - 1);
        }
    }

    /// <summary>
    /// The rows the tree shows: the root nodes and, under each expanded node, its child rows, depth
    /// first. The list is made again after SetDirty.
    /// </summary>
    public class TopLevelNode
    {
        private TreeViewNodeCollection rootNodes;
        private List<TreeViewNode> rows;

        public TopLevelNode(TreeViewNodeCollection rootNodes) => this.rootNodes = rootNodes;

        public TreeViewNodeCollection RootNodes
        {
            get => rootNodes;
            set
            {
                rootNodes = value;
                rows = null;
            }
        }

        public bool ResetCache
        {
            set
            {
                if (value)
                    rows = null;
            }
        }

        public int Count => Rows.Count;

        private List<TreeViewNode> Rows => rows ??= Shown(rootNodes).ToList();

        public TreeViewNode this[int index] => Rows[index];

        public void SetDirty() => rows = null;

        /// <summary>
        /// The row of the node, or of the node holding the item; -1 when no row shows it.
        /// </summary>
        public int IndexOf(object item) => item == null ? -1 : Rows.FindIndex(node => Holds(node, item));

        public TreeViewNode GetNode(object item) => GetNode(item, true);

        /// <summary>
        /// The node that is, or holds, the item: among the rows, or anywhere in the tree when
        /// visibleOnly is false.
        /// </summary>
        public TreeViewNode GetNode(object item, bool visibleOnly) =>
            (visibleOnly ? Rows : TreeCollectionView.All(rootNodes)).FirstOrDefault(node => Holds(node, item));

        private static bool Holds(TreeViewNode node, object item) => node == item || Equals(node.Content, item);

        private static IEnumerable<TreeViewNode> Shown(IEnumerable<TreeViewNode> nodes) =>
            nodes?.SelectMany(node => node.IsExpanded ? Shown(node.ChildNodes).Prepend(node) : new[] { node }) ?? Enumerable.Empty<TreeViewNode>();
    }

    /// <summary>
    /// Nodes and the rows they show. It follows every node and node collection under Nodes, keeps
    /// RootNode's rows current and tells the owner what changed.
    /// </summary>
    public abstract class TreeCollectionView
    {
        private readonly ITreeCollectionView owner;
        private ObservableCollection<object> checkedItems;

        protected TreeCollectionView(TreeViewNodeCollection nodes, ITreeCollectionView owner)
        {
            Nodes = nodes;
            this.owner = owner;
            Follow(nodes, true);
        }

        public TreeViewNodeCollection Nodes { get; }

        public TopLevelNode RootNode { get; set; }

        public void ExpandNode(TreeViewNode node, int level)
        {
            if (node.HasChildNodes)
                node.IsExpanded = true;
        }

        public void CollapseNode(TreeViewNode node, int level) => node.IsExpanded = false;

        public void ExpandNodes(int level) => NodesAt(level).ForEach(node => ExpandNode(node, level));

        public void CollapseNodes(int level) => NodesAt(level).ForEach(node => CollapseNode(node, level));

        /// <summary>
        /// Checks the nodes that hold the items and unchecks the others, refresh or not: the nodes are
        /// all made already.
        /// </summary>
        public void SetCheckedItems(ObservableCollection<object> items, bool refresh)
        {
            checkedItems = items;
            UpdateIsCheckedBasedOnCheckedItems(null, Nodes, false);
        }

        /// <summary>
        /// Checks each node that holds a checked item; when recursive, also each node under a checked one.
        /// </summary>
        public void UpdateIsCheckedBasedOnCheckedItems(TreeViewNode parent, TreeViewNodeCollection nodes, bool recursive)
        {
            foreach (var node in nodes)
            {
                node.IsChecked = checkedItems?.Contains(node.Content) == true || recursive && parent?.IsChecked == true;
                UpdateIsCheckedBasedOnCheckedItems(node, node.ChildNodes, recursive);
            }
        }

        public virtual void Dispose() => Follow(Nodes, false);

        internal static IEnumerable<TreeViewNode> All(IEnumerable<TreeViewNode> nodes) => nodes.SelectMany(node => All(node.ChildNodes).Prepend(node));

        /// <summary>
        /// The nodes of the level, or every node for -1.
        /// </summary>
        private List<TreeViewNode> NodesAt(int level) => All(Nodes).Where(node => level == -1 || node.Level == level).ToList();

        private void Follow(TreeViewNodeCollection nodes, bool follow)
        {
            if (follow)
                nodes.CollectionChanged += OnNodesChanged;
            else
                nodes.CollectionChanged -= OnNodesChanged;
            foreach (var node in nodes)
                Follow(node, follow);
        }

        private void Follow(TreeViewNode node, bool follow)
        {
            if (follow)
                node.PropertyChanged += OnNodeChanged;
            else
                node.PropertyChanged -= OnNodeChanged;
            Follow(node.ChildNodes, follow);
        }

        private void OnNodeChanged(object sender, PropertyChangedEventArgs e)
        {
            RootNode?.SetDirty();
            if (e.PropertyName == nameof(TreeViewNode.IsChecked))
                owner.RaiseNodeCheckedEvent((TreeViewNode)sender);
            else
                owner.Node_PropertyChanged((TreeViewNode)sender, PropertyChangeNotificationSource.Node, e);
        }

        /// <summary>
        /// Where the nodes show rows, the owner is told at which rows they were added, removed or
        /// moved; where they are hidden under a collapsed node, only that the node's children changed.
        /// </summary>
        private void OnNodesChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            foreach (TreeViewNode node in e.OldItems ?? Array.Empty<TreeViewNode>())
                Follow(node, false);
            foreach (TreeViewNode node in e.NewItems ?? Array.Empty<TreeViewNode>())
                Follow(node, true);
            if (RootNode == null)
                return;
            RootNode.SetDirty();
            var nodes = (TreeViewNodeCollection)sender;
            var parent = nodes.Parent;
            if (parent != null && !(parent.IsExpanded && RootNode.IndexOf(parent) >= 0))
            {
                owner.Node_PropertyChanged(parent, PropertyChangeNotificationSource.Node, new PropertyChangedEventArgs(nameof(TreeViewNode.HasChildNodes)));
                return;
            }

            var firstRow = parent == null ? 0 : RootNode.IndexOf(parent) + 1;
            int Row(IEnumerable<TreeViewNode> before, int count) => firstRow + before.Take(count).Sum(node => node.GetYAmountCache());
            var others = nodes.Except(e.OldItems?.Cast<TreeViewNode>() ?? Enumerable.Empty<TreeViewNode>());
            var rows = e.Action switch
            {
                NotifyCollectionChangedAction.Add => new NotifyCollectionChangedEventArgs(e.Action, e.NewItems, Row(nodes, e.NewStartingIndex)),
                NotifyCollectionChangedAction.Remove => new NotifyCollectionChangedEventArgs(e.Action, e.OldItems, Row(nodes, e.OldStartingIndex)),
                NotifyCollectionChangedAction.Move => new NotifyCollectionChangedEventArgs(e.Action, e.OldItems, Row(others, e.NewStartingIndex), Row(others, e.OldStartingIndex)),
                _ => e,
            };
            var changed = (e.NewItems ?? e.OldItems)?.Cast<TreeViewNode>() ?? Enumerable.Empty<TreeViewNode>();
            owner.Node_CollectionChanged(parent, changed.Sum(node => node.GetYAmountCache()), rows);
        }
    }

    /// <summary>
    /// Nodes made from the items of a source and, through the owner's child property, from the
    /// items' children; each source collection that tells its changes is followed.
    /// </summary>
    public class TreeNestedCollectionView : TreeCollectionView
    {
        private readonly string childPropertyName;
        private readonly List<Action> unfollow = new List<Action>();

        public TreeNestedCollectionView(IEnumerable source, ITreeCollectionView owner) : base(new TreeViewNodeCollection(null), owner)
        {
            childPropertyName = owner.ChildPropertyName;
            Fill(Nodes, source);
        }

        public override void Dispose()
        {
            base.Dispose();
            unfollow.ForEach(action => action());
        }

        private void Fill(TreeViewNodeCollection nodes, IEnumerable items)
        {
            if (items == null)
                return;
            foreach (var item in items)
                nodes.Add(Create(item));
            if (items is INotifyCollectionChanged changing)
            {
                NotifyCollectionChangedEventHandler handler = (sender, e) => Sync(nodes, items, e);
                changing.CollectionChanged += handler;
                unfollow.Add(() => changing.CollectionChanged -= handler);
            }
        }

        private TreeViewNode Create(object item)
        {
            var node = new TreeViewNode { Content = item };
            if (childPropertyName != null)
                Fill(node.ChildNodes, item?.GetType().GetProperty(childPropertyName)?.GetValue(item) as IEnumerable);
            return node;
        }

        private void Sync(TreeViewNodeCollection nodes, IEnumerable items, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    for (int i = 0; i < e.NewItems.Count; i++)
                        nodes.Insert(e.NewStartingIndex + i, Create(e.NewItems[i]));
                    break;
                case NotifyCollectionChangedAction.Remove:
                    for (int i = 0; i < e.OldItems.Count; i++)
                        nodes.RemoveAt(e.OldStartingIndex);
                    break;
                default:
                    nodes.Clear();
                    foreach (var item in items)
                        nodes.Add(Create(item));
                    break;
            }
        }
    }

    /// <summary>
    /// The nodes as the tree's user made them.
    /// </summary>
    public class TreeUnboundCollectionView : TreeCollectionView
    {
        public TreeUnboundCollectionView(TreeViewNodeCollection nodes, ITreeCollectionView owner) : base(nodes, owner)
        {
        }
    }
}
