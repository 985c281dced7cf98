/*
 * Hosts a hierarchical list of nodes in an Android FrameLayout and forwards its events to an
 * attached Xamarin.Forms tree view (FormsTreeView). Setting ItemsSource builds a bound collection
 * view, and setting Nodes without a source builds an unbound one; either way View.RootNode
 * supplies the rows. Changes to nodes and collections are turned into line inserts and removals on
 * TreeNodeContainer.RowHeights and passed to LayoutManager before a forced relayout. The
 * constructor creates the layout manager, selection collections and controller, and attaching to a
 * window creates the container and scroll view. The first measure sets IsViewLoaded, and most
 * refresh handlers do nothing until then or while disposing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows.Input;
using Syncfusion.TreeView.Engine;
using Syncfusion.XForms.TreeView;
using Xamarin.Forms;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using Syncfusion.Android.TreeView.Control.Helpers;
using Point = Xamarin.Forms.Point;
using Color = Android.Graphics.Color;
using SelectionMode = Syncfusion.XForms.TreeView.SelectionMode;
using ScrollToPosition = Syncfusion.XForms.TreeView.ScrollToPosition;
using Syncfusion.Android.TreeView;

namespace Syncfusion.Android.TreeView
{
	/// <summary>
	/// Preserve with AllMembers keeps every member from being removed by the Xamarin linker,
	/// including those reached only through the ITreeCollectionView interface.
	/// </summary>
	[global::Android.Runtime.Preserve(AllMembers = true)]
	public class SfTreeView : FrameLayout, ITreeCollectionView
	{
		#region Fields

		/// <summary>
		/// Set by RefreshLayoutandView on the first measure after attach and cleared on detach, so
		/// each reattach runs that setup again.
		/// </summary>
		internal bool IsViewLoaded;
		/// <summary>
		/// Set just before the loaded event is forwarded to FormsTreeView.
		/// </summary>
		internal bool IsLoadedEventFired;
		/// <summary>
		/// Set at the start of Dispose and never cleared, so property handlers that run while
		/// fields are being nulled return early.
		/// </summary>
		bool IsInDisposing;
		/// <summary>
		/// Raised around the View expand and collapse calls so Node_PropertyChanged ignores the
		/// IsExpanded changes those calls cause and does not call ExpandNode or CollapseNode again.
		/// </summary>
		bool IsInternalPropertyChanged;
		string automationId = string.Empty;
		TreeViewAdapter adapter;
		AutoExpandMode autoExpandMode;
		NotificationSubscriptionMode notificationSubscriptionMode = NotificationSubscriptionMode.CollectionChange;
		ExpanderPosition expanderPosition;
		TreeNodePopulationMode nodePopulationMode = TreeNodePopulationMode.OnDemand;
		TreeViewNodeCollection nodes;
		object itemSource;
		string childPropertyName;
		HierarchyPropertyDescriptors hierarchyPropertyDescriptors;
		bool fullRowSelect;
		SelectionMode selectionmode;
		ObservableCollection<object> selectedItems;
		object currentitem;
		object selecteditem;
		/// <summary>
		/// In density-independent units; the container receives itemHeight * Density, so 40 at a
		/// density of 2.0 gives 80-pixel rows.
		/// </summary>
		double itemHeight = 40;
		double indentation = 30;
		double expanderWidth = 30;
		Color selectionbackgroundColor = Color.ParseColor("#F4F4F4");
		Color selectionforegroundColor = Color.ParseColor("#007CEE");
		bool isScrollBarVisible = true;
		bool enableAnimation;
		ExpandActionTarget expandActionTarget;
		Color contentForegroundColor = Color.ParseColor("#414141");
		Color expanderColor = Color.ParseColor("#767676");
		NodeSizeMode nodeSizeMode;
		IVisual actualVisual = VisualMarker.Default;

		#endregion

		#region Constructor

		public SfTreeView(Context context) : base(context)
		{
			// Density must be read before InitializeTreeView so later size calculations use the
			// display scale instead of the default 1.
			Density = global::Android.Content.Res.Resources.System.DisplayMetrics.Density;
			InitializeTreeView();
		}

		#endregion

		#region Public Properties

		/// <summary>
		/// This setter and the next two only store the value and trigger no refresh.
		/// </summary>
		public AutoExpandMode AutoExpandMode
		{
			get
			{
				return autoExpandMode;
			}

			set
			{
				if (autoExpandMode != value)
				{
					autoExpandMode = value;
				}
			}
		}

		public TreeNodePopulationMode NodePopulationMode
		{
			get
			{
				return nodePopulationMode;
			}

			set
			{
				if (nodePopulationMode != value)
				{
					nodePopulationMode = value;
				}
			}
		}

		public NotificationSubscriptionMode NotificationSubscriptionMode
		{
			get
			{
				return notificationSubscriptionMode;
			}

			set
			{
				if (notificationSubscriptionMode != value)
				{
					notificationSubscriptionMode = value;
				}
			}
		}

		/// <summary>
		/// Like most setters here, it ignores an equal value and otherwise stores it and calls a
		/// change handler with the old and new values.
		/// </summary>
		public ExpanderPosition ExpanderPosition
		{
			get
			{
				return expanderPosition;
			}

			set
			{
				if (expanderPosition != value)
				{
					var oldValue = expanderPosition;
					expanderPosition = value;
					OnExpanderPositionChanged(oldValue, value);
				}
			}
		}

		public double Indentation
		{
			get
			{
				return indentation;
			}

			set
			{
				if (indentation != value)
				{
					var oldValue = indentation;
					indentation = value;
					OnIndentationChanged(oldValue, value);
				}
			}
		}

		public double ExpanderWidth
		{
			get
			{
				return expanderWidth;
			}

			set
			{
				if (expanderWidth != value)
				{
					var oldValue = expanderWidth;
					expanderWidth = value;
					OnExpanderWidthChanged(oldValue, value);
				}
			}
		}

		/// <summary>
		/// Assigning triggers OnNodesChanged, which rebuilds an unbound view when there is no
		/// ItemsSource or pushes the collection to FormsTreeView when there is one.
		/// </summary>
		public TreeViewNodeCollection Nodes
		{
			get
			{
				return nodes;
			}

			set
			{
				if (nodes != value)
				{
					var oldValue = nodes;
					nodes = value;
					OnNodesChanged(oldValue, value);
				}
			}
		}

		public string ChildPropertyName
		{
			get
			{
				return childPropertyName;
			}

			set
			{
				if (childPropertyName != value)
				{
					var oldValue = childPropertyName;
					childPropertyName = value;
					OnChildPropertyChanged(oldValue, value);
				}
			}
		}

		public HierarchyPropertyDescriptors HierarchyPropertyDescriptors
		{
			get
			{
				return hierarchyPropertyDescriptors;
			}

			set
			{
				if (hierarchyPropertyDescriptors != value)
				{
					var oldValue = hierarchyPropertyDescriptors;
					hierarchyPropertyDescriptors = value;
					OnHierarchyPropertyDescriptorsChanged(oldValue, value);
				}
			}
		}

		/// <summary>
		/// Inequality is by reference, so assigning the same collection again does not rebuild the
		/// view.
		/// </summary>
		public object ItemsSource
		{
			get
			{
				return itemSource;
			}

			set
			{
				if (itemSource != value)
				{
					var oldValue = itemSource;
					itemSource = value;
					this.OnItemsSourceChanged(oldValue, value);
				}
			}
		}

		public TreeViewAdapter Adapter
		{
			get
			{
				return this.adapter;
			}

			set
			{
				if (this.adapter != value)
				{
					var oldValue = this.adapter;
					this.adapter = value;
					this.OnTreeViewAdapterChanged(oldValue, value);
				}
			}
		}

		public double ItemHeight
		{
			get
			{
				return this.itemHeight;
			}

			set
			{
				if (this.itemHeight != value)
				{
					var oldValue = this.itemHeight;
					this.itemHeight = value;
					this.OnItemHeightChanged(oldValue, value);
				}
			}
		}

		public bool FullRowSelect
		{
			get
			{
				return this.fullRowSelect;
			}

			set
			{
				if (this.fullRowSelect != value)
				{
					var oldValue = this.fullRowSelect;
					this.fullRowSelect = value;
					this.OnFullRowSelectChanged(oldValue, value);
				}
			}
		}

		public SelectionMode SelectionMode
		{
			get
			{
				return this.selectionmode;
			}

			set
			{
				if (this.selectionmode != value)
				{
					var oldValue = this.selectionmode;
					this.selectionmode = value;
					this.OnSelectionModeChanged(oldValue, value);
				}
			}
		}

		/// <summary>
		/// Null is accepted; OnSelectedItemsChanged then only detaches the old collection's
		/// CollectionChanged handler.
		/// </summary>
		public ObservableCollection<object> SelectedItems
		{
			get
			{
				return selectedItems;
			}
			set
			{
				if (selectedItems != value)
				{
					var oldValue = selectedItems;
					selectedItems = value;
					OnSelectedItemsChanged(oldValue, value);
				}
			}
		}

		public object CurrentItem
		{
			get
			{
				return currentitem;
			}

			set
			{
				if (currentitem != value)
				{
					var oldValue = currentitem;
					currentitem = value;
					this.OnCurrentItemChanged(oldValue, value);
				}
			}
		}

		public object SelectedItem
		{
			get
			{
				return selecteditem;
			}

			set
			{
				if (selecteditem != value)
				{
					var oldValue = selecteditem;
					selecteditem = value;
					OnSelectedItemChanged(oldValue, value);
				}
			}
		}

		public Color SelectionBackgroundColor
		{
			get
			{
				return selectionbackgroundColor;
			}

			set
			{
				if (selectionbackgroundColor != value)
				{
					var oldValue = selectionbackgroundColor;
					selectionbackgroundColor = value;
					OnSelectionBackgroundColorChanged(oldValue, value);
				}
			}
		}

		public Color SelectionForegroundColor
		{
			get
			{
				return selectionforegroundColor;
			}

			set
			{
				if (selectionforegroundColor != value)
				{
					var oldValue = selectionforegroundColor;
					selectionforegroundColor = value;
					OnSelectionForegroundColorChanged(oldValue, value);
				}
			}
		}

		/// <summary>
		/// This property and the next two only store their values; IsAnimationEnabled is read by
		/// ExpandNode and CollapseNode.
		/// </summary>
		public bool IsScrollBarVisible
		{
			get => isScrollBarVisible;
			set => isScrollBarVisible = value;
		}

		public bool IsAnimationEnabled
		{
			get => enableAnimation;
			set => enableAnimation = value;
		}

		public ExpandActionTarget ExpandActionTarget
		{
			get => expandActionTarget;
			set => expandActionTarget = value;
		}

		public SelectionController SelectionController { get; set; }
		#endregion

		#region Internal Properties

		internal float Density { get; set; } = 1;

		/// <summary>
		/// Reads through to FormsTreeView and gives null when none is attached; assigned values are
		/// discarded.
		/// </summary>
		ICommand ITreeCollectionView.LoadOnDemandCommand
		{
			get
			{
				return FormsTreeView?.LoadOnDemandCommand;
			}

			set
			{
			}
		}

		/// <summary>
		/// Falls back to Independent when no FormsTreeView is attached; assigned values are
		/// discarded.
		/// </summary>
		CheckBoxMode ITreeCollectionView.CheckBoxMode
		{
			get
			{
				return FormsTreeView != null ? FormsTreeView.CheckBoxMode : CheckBoxMode.Independent;
			}

			set
			{
			}
		}

		/// <summary>
		/// The Raise methods below dereference it without a null check, so it must be set before
		/// any of them runs.
		/// </summary>
		internal Syncfusion.XForms.TreeView.SfTreeView FormsTreeView { get; set; }

		internal NodeSizeMode NodeSizeMode
		{
			get
			{
				return nodeSizeMode;
			}
			set
			{
				if (nodeSizeMode != value)
				{
					nodeSizeMode = value;
				}
			}
		}

		internal Color ContentForegroundColor
		{
			get
			{
				return contentForegroundColor;
			}

			set
			{
				if (contentForegroundColor != value)
				{
					var oldValue = contentForegroundColor;
					contentForegroundColor = value;
					OnContentForegroundColorChanged(oldValue, value);
				}
			}
		}

		internal Color ExpanderColor
		{
			get
			{
				return expanderColor;
			}

			set
			{
				if (expanderColor != value)
				{
					var oldValue = expanderColor;
					expanderColor = value;
					OnExpanderColorChanged(oldValue, value);
				}
			}
		}

		/// <summary>
		/// The setter maps null to an empty string, so the value is never null.
		/// </summary>
		internal string AutomationId
		{
			get { return automationId; }
			set
			{
				if (automationId != value)
				{
					automationId = value;
					if (automationId == null)
						automationId = string.Empty;
				}
			}
		}

		/// <summary>
		/// OnFullRowSelectChanged compares this against VisualMarker.Material to decide whether the
		/// effects view also needs updating.
		/// </summary>
		internal IVisual ActualVisual
		{
			get { return this.actualVisual; }
			set
			{
				// A null value is not stored, so the field keeps a visual, VisualMarker.Default at first.
				if (value != null)
				{
					this.actualVisual = value;
				}
			}
		}

		internal TouchGesture SelectionGesture { get; set; }

		/// <summary>
		/// Created in InitializeTreeView and handed to each new TreeNodeContainer, so it outlives
		/// container rebuilds on reattach.
		/// </summary>
		internal LayoutBase LayoutManager { get; set; }

		/// <summary>
		/// Replaced by CreateTreeCollectionView or CreateTreeUnboundCollectionView; its RootNode
		/// supplies row indexes for the whole control.
		/// </summary>
		internal TreeCollectionView View { get; set; }

		internal ItemGenerator ItemGenerator { get; set; }

		internal ExtendedScrollView ExtendedScrollView { get; set; }

		/// <summary>
		/// Null until the view is attached to a window; it owns RowHeights and ScrollRows.
		/// </summary>
		internal TreeNodeContainer TreeNodeContainer { get; set; }

		#endregion

		#region Public Methods

		/// <summary>
		/// Expands the specified TreeViewNode.
		/// </summary>
		/// <param name="treeViewNode">The node that needs to be expanded.</param>
		public void ExpandNode(TreeViewNode treeViewNode)
		{
			if (treeViewNode == null)
				return;

			// The flag keeps the IsExpanded change made by View.ExpandNode from re-entering this
			// method through Node_PropertyChanged.
			IsInternalPropertyChanged = true;
			View.ExpandNode(treeViewNode, treeViewNode.Level);
			IsInternalPropertyChanged = false;

			// Expanding marks the root dirty and also sets ResetCache; CollapseNode only marks it
			// dirty.
			View.RootNode.SetDirty();
			View.RootNode.ResetCache = true;

			// When animation is on, the layout manager is told which node's rows to animate before
			// the refresh.
			if (IsAnimationEnabled)
				LayoutManager.NodeInAnimation = treeViewNode;

			// Passing false keeps the current row heights and only updates the row count and
			// resets items before relayout.
			RefreshTreeView(false);
		}

		/// <summary>
		/// Collapses the specified TreeViewNode.
		/// </summary>
		/// <param name="treeViewNode">The node that needs to be collapsed.</param>
		public void CollapseNode(TreeViewNode treeViewNode)
		{
			if (treeViewNode == null)
				return;

			IsInternalPropertyChanged = true;
			View.CollapseNode(treeViewNode, treeViewNode.Level);
			IsInternalPropertyChanged = false;
			View.RootNode.SetDirty();

			if (IsAnimationEnabled)
				LayoutManager.NodeInAnimation = treeViewNode;

			RefreshTreeView(false);
		}

		/// <summary>
		/// Collapses all nodes.
		/// </summary>
		public void CollapseNodes(int level = -1)
		{
			// Uses the same flag and refresh sequence as ExpandNode, over all nodes selected by
			// level.
			IsInternalPropertyChanged = true;
			View.CollapseNodes(level);
			IsInternalPropertyChanged = false;

			View.RootNode.SetDirty();
			RefreshTreeView(false);
		}

		/// <summary>
		/// Expands all nodes.
		/// </summary>
		public void ExpandNodes(int level = -1)
		{
			IsInternalPropertyChanged = true;
			View.ExpandNodes(level);
			IsInternalPropertyChanged = false;

			View.RootNode.SetDirty();
			RefreshTreeView(false);
		}

		/// <summary>
		/// Expands all nodes.
		/// </summary>
		public void ExpandAll()
		{
			// ExpandAll and CollapseAll both pass -1, which is also the parameter default.
			this.ExpandNodes(-1);
		}

		public void CollapseAll()
		{
			this.CollapseNodes(-1);
		}

		/// <summary>
		/// Initiate selection of all nodes.
		/// </summary>
		public void SelectAll()
		{
			// An empty tree, a missing view or a missing controller make this a no-op.
			if (View == null || View.RootNode == null || View.RootNode.Count <= 0 || SelectionController == null)
				return;

			SelectionController.SelectAll(View.RootNode);
		}

		/// <summary>
		/// Brings the given TreeViewNode into view.
		/// </summary>
		/// <param name="item">The node to be brought into view.</param>
		/// <param name="disableAnimation">Animation feature is disabled while scrolling until the given node is visible.</param>
		/// <param name="canExpand">Whether to expand the parents if top level node is reached.</param>
		/// <param name="scrollToPosition">The position of the node in the viewing area.</param>
		public void BringIntoView(TreeViewNode item, bool disableAnimation = false, bool canExpand = false, ScrollToPosition scrollToPosition = ScrollToPosition.Start)
		{
			if (View == null || View.RootNode == null || item == null)
				return;

			// IndexOf gives -1 when the node is not among the displayed rows, for example under a
			// collapsed parent; with canExpand its ancestors are expanded and the index is looked
			// up again.
			int itemIndex = View.RootNode.IndexOf(item);
			if (canExpand && itemIndex == -1)
				ValidateCollapsedNode(Nodes, item);

			// If the node still is not found, the index stays -1 and the integer overload clamps
			// it to 0, scrolling to the first row.
			itemIndex = View.RootNode.IndexOf(item);
			BringIntoView(itemIndex, scrollToPosition, disableAnimation);
		}

		/// <summary>
		/// Brings the given dataobject into view.
		/// </summary>
		/// <param name="dataObject">The data object to be brought into view.</param>
		/// <param name="disableAnimation">Animation feature is disabled while scrolling until the given node is visible.</param>
		/// <param name="canExpand">Whether to expand the parents if top level node is reached.</param>
		/// <param name="scrollToPosition">The position of the node in the viewing area.</param>
		public void BringIntoView(object dataObject, bool disableAnimation = false, bool canExpand = false, ScrollToPosition scrollToPosition = ScrollToPosition.Start)
		{
			if (View == null || View.RootNode == null || dataObject == null)
				return;

			// Same flow as the node overload, but the search in ValidateCollapsedNode matches
			// node.Content by reference.
			int itemIndex = View.RootNode.IndexOf(dataObject);
			if (canExpand && itemIndex == -1)
				ValidateCollapsedNode(Nodes, dataObject);

			itemIndex = View.RootNode.IndexOf(dataObject);
			BringIntoView(itemIndex, scrollToPosition, disableAnimation);
		}

		/// <summary>
		/// Update the TreeView.
		/// </summary>
		public void RefreshView()
		{
			// Row heights are reset so they are measured again, but node views are not recreated.
			this.RefreshTreeView(canResetRowHeight: true, canResetNodeView: false);
		}

		/// <summary>
		/// Reset the TreeView items.
		/// </summary>
		/// <param name="data">Reset the specific item.</param>
		public void ResetTreeViewItems(object data = null)
		{
			if (!this.IsViewLoaded || this.IsInDisposing)
				return;

			if (data != null)
			{
				// With a data object, only that item's layout info is marked dirty, and its
				// ItemIndex is set to -1; without one, every item is reset.
				var items = LayoutManager.GetItemInfo(data);
				if (items != null)
				{
					items.ItemIndex = -1;
					items.IsDirty = true;
				}
			}
			else
				LayoutManager.ResetTreeViewItems(ItemType.Unknown, false);

			this.TreeNodeContainer.InvalidateForceLayout();
		}
		#endregion

		#region ITreeCollectionView Members

		void ITreeCollectionView.RaiseNodeCheckedEvent(TreeViewNode treeViewNode)
		{
			FormsTreeView.RaiseNodeCheckedEvent(treeViewNode);
		}

		void ITreeCollectionView.Node_PropertyChanged(TreeViewNode node, PropertyChangeNotificationSource notificationSource, PropertyChangedEventArgs e)
		{
			if (!this.IsViewLoaded || this.IsInDisposing)
				return;

			// Content and expander changes force only that row's expander view to reload, without
			// changing the row count.
			if (e.PropertyName == "ShowExpanderAnimation"
				|| e.PropertyName == "Content"
				|| e.PropertyName == "HasChildNodes")
			{
				var items = LayoutManager.GetItemInfo(node);
				if (items != null)
				{
					items.NeedToReloadExpanderView = true;
					items.IsDirty = true;

					this.TreeNodeContainer.InvalidateForceLayout();
				}

			}

			else if (e.PropertyName == "IsExpanded" && !IsInternalPropertyChanged)
			{
				if (node.IsExpanded)
					ExpandNode(node);
				else
					CollapseNode(node);

				View.RootNode.SetDirty();
				RefreshTreeView(false);
			}
		}

		void ITreeCollectionView.ChildItemsSourceChanged(TreeViewNode node, int oldChildNodesCount, int newChildNodescount, PropertyChangedEventArgs e)
		{
			var index = View.RootNode.IndexOf(node) + 1;
			UpdateLineIndex(NotifyCollectionChangedAction.Remove, index, oldChildNodesCount);
			UpdateLineIndex(NotifyCollectionChangedAction.Add, index, newChildNodescount);
		}

		/// <summary>
		/// Maps each collection action to line removals or insertions; line counts come from
		/// GetYAmountCache of only the first item in NewItems or OldItems.
		/// </summary>
		void ITreeCollectionView.Node_CollectionChanged(TreeViewNode parentNode, int count, NotifyCollectionChangedEventArgs e)
		{
			if (!this.IsViewLoaded || this.IsInDisposing)
				return;

			if (TreeNodeContainer != null)
			{
				if (e.Action == NotifyCollectionChangedAction.Add)
				{
					UpdateLineIndex(e.Action, e.NewStartingIndex, (e.NewItems[0] as TreeViewNode).GetYAmountCache());
				}
				else if (e.Action == NotifyCollectionChangedAction.Move)
				{
					// A move becomes a removal at the old index followed by an insertion of the
					// same count at the new index.
					UpdateLineIndex(NotifyCollectionChangedAction.Remove, e.OldStartingIndex, (e.OldItems[0] as TreeViewNode).GetYAmountCache());
					UpdateLineIndex(NotifyCollectionChangedAction.Add, e.NewStartingIndex, (e.OldItems[0] as TreeViewNode).GetYAmountCache());
				}
				else if (e.Action == NotifyCollectionChangedAction.Remove)
				{
					// After removing lines, the row count is updated and items are reset so that
					// no stale rows stay displayed.
					UpdateLineIndex(e.Action, e.OldStartingIndex, (e.OldItems[0] as TreeViewNode).GetYAmountCache());

					LayoutManager.UpdateRowCount();

					LayoutManager.ResetTreeViewItems();
				}
				else if (e.Action == NotifyCollectionChangedAction.Replace)
				{
					// The row index comes from the root node rather than from e.NewStartingIndex;
					// the old node's count is removed and the new node's count is inserted there.
					var rowindex = View.RootNode.IndexOf(e.NewItems[0]);
					var odlvalue = (e.OldItems[0] as TreeViewNode).GetYAmountCache();
					var newvalue = (e.NewItems[0] as TreeViewNode).GetYAmountCache();
					UpdateLineIndex(NotifyCollectionChangedAction.Remove, rowindex, odlvalue);
					UpdateLineIndex(NotifyCollectionChangedAction.Add, rowindex, newvalue);

				}

				else if (e.Action == NotifyCollectionChangedAction.Reset)
				{
					// Rows are removed starting just after the parent, or from 0 for top-level
					// nodes, using the count from the caller; nothing is inserted for a reset.
					var index = (parentNode == null) ? 0 : View.RootNode.IndexOf(parentNode) + 1;
					UpdateLineIndex(NotifyCollectionChangedAction.Remove, index, count);
				}

				// One forced layout follows whichever action was handled.
				this.TreeNodeContainer.InvalidateForceLayout();
			}
		}
		#endregion

		#region Internal Methods

		internal void RaiseTreeViewLoadedEvent()
		{
			IsLoadedEventFired = true;
			FormsTreeView.RaiseTreeViewLoadedEvent();
		}

		internal bool RaiseNodeExpandingEvent(TreeViewNode treeViewNode)
		{
			return FormsTreeView.RaiseNodeExpandingEvent(treeViewNode);
		}

		internal void RaiseNodeExpandedEvent(TreeViewNode treeViewNode)
		{
			FormsTreeView.RaiseNodeExpandedEvent(treeViewNode);
		}

		internal bool RaiseNodeCollapsingEvent(TreeViewNode treeViewNode)
		{
			return FormsTreeView.RaiseNodeCollapsingEvent(treeViewNode);
		}

		internal void RaiseNodeCollapsedEvent(TreeViewNode treeViewNode)
		{
			FormsTreeView.RaiseNodeCollapsedEvent(treeViewNode);
		}

		/// <summary>
		/// The Raise methods below pass through whatever boolean the Forms control returns.
		/// </summary>
		internal bool RaiseSelectionChangingEvent(IList<object> addeditems, IList<object> removeditems)
		{
			return FormsTreeView.RaiseSelectionChangingEvent(addeditems, removeditems);
		}

		internal void RaiseSelectionChangedEvent(IList<object> addeditems, IList<object> removeditems)
		{
			FormsTreeView.RaiseSelectionChangedEvent(addeditems, removeditems);
		}

		internal bool RaiseItemTapped(TreeViewNode treeViewNode, global::Android.Graphics.Point position)
		{
			// Only the coordinates are copied into a Forms Point; the values are not changed.
			return FormsTreeView.RaiseItemTapped(treeViewNode, new Point(position.X, position.Y));
		}

		internal bool RaiseItemDoubleTapped(TreeViewNode treeViewNode, global::Android.Graphics.Point position)
		{
			return FormsTreeView.RaiseItemDoubleTapped(treeViewNode, new Point(position.X, position.Y));
		}

		internal bool RaiseItemHolding(TreeViewNode treeViewNode, global::Android.Graphics.Point position)
		{
			return FormsTreeView.RaiseItemHolding(treeViewNode, new Point(position.X, position.Y));
		}

		internal void RaiseQueryNodeSize(QueryNodeSizeEventArgs args)
		{
			FormsTreeView.RaiseQueryNodeSize(args);
		}

		internal bool CanQueryNodeSize()
		{
			return FormsTreeView.CanQueryNodeSize();
		}

		/// <summary>
		/// Reconciles SelectedItem with SelectedItems. An empty list with a SelectedItem gets that
		/// item and makes it current; a non-empty list without one lets the controller recompute;
		/// an item missing from the list is added to it.
		/// </summary>
		internal void RefreshSelection()
		{
			if (SelectionMode == SelectionMode.None)
				return;

			if (SelectedItems == null || SelectedItems.Count == 0)
			{
				if (SelectedItem != null)
				{

					if (SelectedItems != null)
						SelectedItems.Add(SelectedItem);
					else
						SelectedItems = new ObservableCollection<object> { SelectedItem };
					CurrentItem = SelectedItem;
				}
			}
			else
			{
				if (SelectedItem == null)
				{
					if (SelectedItems != null && SelectedItems.Count > 0)
					{
						// The second argument is whether a current item exists, and that item is
						// passed as well.
						this.SelectionController.UpdateSelectionProperties(false, CurrentItem != null, CurrentItem);
					}
				}
				else if (!SelectedItems.Contains(SelectedItem))
				{
					// IsInSelection stays set while the list edits raise CollectionChanged into
					// the SelectionController.
					SelectionController.IsInSelection = true;
					// Single modes replace the list with the item, and other modes append it;
					// CurrentItem moves only if one was already set.
					if (SelectionMode == SelectionMode.Single || SelectionMode == SelectionMode.SingleDeselect)
						SelectedItems.Clear();
					SelectedItems.Add(SelectedItem);

					if (CurrentItem != null)
						CurrentItem = SelectedItem;

					SelectionController.IsInSelection = false;
				}
				else if (CurrentItem != null)
				{
					CurrentItem = SelectedItem;
				}

			}
		}

		internal void RefreshTreeView(bool canResetRowHeight, bool canResetNodeView = false)
		{
			if (!this.IsViewLoaded || this.IsInDisposing)
				return;

			// The row count is updated first so the item reset and layout that follow see the
			// current number of rows.
			LayoutManager.UpdateRowCount();

			if (canResetRowHeight)
				this.TreeNodeContainer.ResetRowHeights();

			if (canResetNodeView)
				LayoutManager.ResetTreeViewItems(ItemType.Unknown, true);
			else
				LayoutManager.ResetTreeViewItems();

			this.TreeNodeContainer.InvalidateForceLayout();
		}

		internal void CreateTreeCollectionView(object itemsSource)
		{
			// A null source gives an empty Nodes collection; because ItemsSource is null at that
			// point, OnNodesChanged then builds an unbound view.
			if (itemsSource == null)
			{
				Nodes = new TreeViewNodeCollection(null);
				return;
			}

			// A source that is not IEnumerable reaches the view as null, because GetSourceList
			// uses an as-cast.
			View = new TreeNestedCollectionView(GetSourceList(itemsSource), this);
			View.SetCheckedItems(this.FormsTreeView?.CheckedItems, false);
			// The root is built over the previous Nodes, and RootNodes is repointed to View.Nodes
			// once Nodes is reassigned. That assignment also pushes the nodes to FormsTreeView
			// through OnNodesChanged.
			View.RootNode = new TopLevelNode(Nodes);
			View.RootNode.ResetCache = true;
			Nodes = View.Nodes;
			View.RootNode.RootNodes = View.Nodes;
			// In recursive check-box mode with instant population, checked states are applied to
			// the whole tree as soon as it is built.
			if (FormsTreeView.CheckBoxMode == CheckBoxMode.Recursive && this.NodePopulationMode == TreeNodePopulationMode.Instant)
				View.UpdateIsCheckedBasedOnCheckedItems(null, Nodes, true);

			View.RootNode.SetDirty();
			if (TreeNodeContainer != null)
				TreeNodeContainer.InvalidateForceLayout();
		}

		internal void CreateTreeUnboundCollectionView()
		{
			// Wraps the existing Nodes collection directly; LayoutManager is accessed with ?.
			// because this runs from the constructor before any container exists.
			View = new TreeUnboundCollectionView(Nodes, this);
			View.RootNode = new TopLevelNode(Nodes);
			View.RootNode.SetDirty();
			View.RootNode.RootNodes = View.Nodes;
			View.RootNode.ResetCache = true;
			LayoutManager?.ResetTreeViewItems(ItemType.Unknown, true);

			if (TreeNodeContainer != null)
				TreeNodeContainer.InvalidateForceLayout();
		}

		internal IEnumerable GetSourceList(object source)
		{
			IEnumerable tempSource = null;
			if (source != null)
			{
				// The result is null for a null source or for one that does not implement
				// IEnumerable.
				tempSource = source as IEnumerable;
			}

			return tempSource;
		}

		internal void BringIntoView(int itemIndex, ScrollToPosition scrollToPosition = ScrollToPosition.MakeVisible, bool disableAnimation = false)
		{
			// Nothing happens while no lines are visible or the Nodes collection is empty.
			if (TreeNodeContainer.ScrollRows.GetVisibleLines(false).Count <= 0 || (Nodes != null && Nodes.Count <= 0))
				return;

			// The index is clamped to [0, RowCount - 1]. With RowCount 0 it becomes -1, so the
			// current ScrollOffset is used instead of a row distance.
			if (itemIndex < 0)
				itemIndex = 0;

			else if (itemIndex >= TreeNodeContainer.RowCount - 1)
				itemIndex = TreeNodeContainer.RowCount - 1;

			var position = (itemIndex >= 0) ? TreeNodeContainer.GetCumulativeDistance(itemIndex) : TreeNodeContainer.ScrollOffset;

			// When scrolling down to the last row, its height is added so the target is the row's
			// bottom: a last row at 800 with height 40 gives 840.
			if (position > TreeNodeContainer.ScrollBar.Value)
			{
				if (itemIndex == TreeNodeContainer.RowCount - 1)
				{
					position = position + TreeNodeContainer.RowHeights[itemIndex];
				}
			}

			// When node sizes are queried on demand, the target index and alignment are stored for
			// the layout manager.
			if (CanQueryNodeSize())
			{
				LayoutManager.ScrollIndex = itemIndex;
				LayoutManager.ScrollToPosition = scrollToPosition;
			}

			var processedPosition = ProcessPositionToScroll(position, scrollToPosition, itemIndex);

			TreeViewHelper.UpdateScrollPosition(this, processedPosition, disableAnimation);

		}

		/// <summary>
		/// Converts a row-top offset into a scroll offset. The visible height is the End clip point
		/// of the last visible body line, and Start and other values fall through to the row top.
		/// </summary>
		internal double ProcessPositionToScroll(double position, ScrollToPosition scrollToPosition, int rowIndex)
		{
			var visibleLines = TreeNodeContainer.ScrollRows.GetVisibleLines(false);
			var lastIndex = visibleLines[visibleLines.LastBodyVisibleIndex].LineIndex;
			var axisclippoints = TreeNodeContainer.ScrollRows.GetVisibleLinesClipPoints(lastIndex, lastIndex);
			double itemHeight = TreeNodeContainer.RowHeights[rowIndex];
			switch (scrollToPosition)
			{
				case ScrollToPosition.MakeVisible:

					// With offset 100, visible height 500, row top 550 and height 80: the row
					// bottom is 630, beyond 600, so the result is 630 - 500 = 130. A fully visible
					// row keeps the current offset, and a row above the view returns its top.
					var nODE_ITEM_POS = (position + itemHeight);
					var treeViewOffset = TreeViewHelper.GetNativeScrollOffset(TreeNodeContainer.ScrollOwner);
					var windowVisibilityHeight = treeViewOffset + axisclippoints.End;
					if (position >= treeViewOffset && nODE_ITEM_POS <= windowVisibilityHeight)
						return treeViewOffset;

					else if (nODE_ITEM_POS > windowVisibilityHeight)
						return position + itemHeight - axisclippoints.End;
					else
						return position;

				case ScrollToPosition.Center:
					// Centres the row: with row top 550, height 80 and visible height 500, the
					// result is 590 - 250 = 340.
					return (position + itemHeight / 2) - (axisclippoints.End / 2);

				case ScrollToPosition.DisplayAtBottom:
					// Aligns the row bottom with the bottom of the view, the same as the
					// MakeVisible case when the row is below the view.
					return position + itemHeight - axisclippoints.End;
			}

			return position;
		}

		internal void RefreshTreeNodeContainer()
		{
			// Does nothing before the first measure, because the container may not exist yet.
			if (this.IsViewLoaded)
				this.TreeNodeContainer.InvalidateForceLayout();
		}

		#endregion

		internal void OnSelectionModeChanged(SelectionMode oldValue, SelectionMode newValue)
		{
			if (IsInDisposing)
				return;

			// Single modes keep only the last selected item, so [a, b, c] becomes [c]; each Clear
			// and Add raises CollectionChanged into the controller.
			if (SelectionMode == SelectionMode.Single || SelectionMode == SelectionMode.SingleDeselect)
			{
				if (SelectedItems.Count > 1)
				{
					var selecteditem = SelectedItems[SelectedItems.Count - 1];
					SelectedItems.Clear();
					SelectedItems.Add(selecteditem);
				}
			}

			// Switching to None clears every selected item.
			if (this.SelectionMode == SelectionMode.None)
			{
				if (SelectedItems.Count > 0)
					SelectedItems.Clear();
			}
		}

		protected override void Dispose(bool disposing)
		{
			// When called from a finalizer, nothing is released and the base method is not called.
			if (!disposing)
				return;

			// Set first, so the handlers run by the property assignments below return early.
			IsInDisposing = true;

			// Each pass removes the first child and then forces a garbage collection.
			while (this.ChildCount > 0)
			{
				this.RemoveViewAt(0);
				System.GC.Collect();
			}

			// Must run before SelectedItems is nulled, because OnSelectedItemsChanged returns
			// early while disposing and would not detach the handler.
			UnWireEvents();

			Nodes = null;
			Adapter = null;
			if (View != null)
			{
				View.Dispose();
				View = null;
			}

			if (SelectedItems != null)
				SelectedItems = null;

			SelectedItem = null;
			CurrentItem = null;
			if (this.SelectionController != null)
			{
				this.SelectionController.Dispose();
				this.SelectionController = null;
			}

			if (this.TreeNodeContainer != null)
			{
				this.TreeNodeContainer.Dispose();
				this.TreeNodeContainer = null;
			}

			if (LayoutManager != null)
			{
				LayoutManager.Dispose();
				LayoutManager = null;
			}

			if (this.ItemGenerator != null)
			{
				this.ItemGenerator.Dispose();
				this.ItemGenerator = null;
			}

			ExtendedScrollView = null;
			FormsTreeView = null;
			base.Dispose(disposing);
		}

		/// <summary>
		/// A fresh container and scroll view are created on every attach; OnMeasure then completes
		/// the setup.
		/// </summary>
		protected override void OnAttachedToWindow()
		{
			base.OnAttachedToWindow();
			InitializeContainer();
		}

		protected override void OnDetachedFromWindow()
		{
			base.OnDetachedFromWindow();
			// Unloads items and removes the child views; clearing IsViewLoaded makes the next
			// measure run RefreshLayoutandView again.
			LayoutManager.UnLoadTreeViewItems();
			this.TreeNodeContainer.ClearChildren();

			this.ExtendedScrollView.RemoveChildrens();
			this.RemoveChildrens();

			this.IsViewLoaded = false;
		}

		protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
		{
			// Runs the one-time setup on the first measure after attach, before the base measure.
			if (!this.IsViewLoaded && this.TreeNodeContainer != null)
				RefreshLayoutandView();

			base.OnMeasure(widthMeasureSpec, heightMeasureSpec);
		}

		protected override void OnLayout(bool changed, int left, int top, int right, int bottom)
		{
			// Only the scroll view is laid out, filling this view's whole size.
			if (ExtendedScrollView != null)
				ExtendedScrollView.Layout(0, 0, right - left, bottom - top);
		}

		[System.Security.SecuritySafeCritical]
		void UpdateLineIndex(NotifyCollectionChangedAction action, int index, int count)
		{
			// Updates are suspended so inserting or removing many lines counts as one batch;
			// removal is skipped when the container has no lines.
			var container = TreeNodeContainer.RowHeights;
			container.SuspendUpdates();

			if (action == NotifyCollectionChangedAction.Add)
				container.InsertLines(index, count);

			else if (container.LineCount > 0)
				container.RemoveLines(index, count);

			container.ResumeUpdates();

			// Process the CollectionChanged event for View.
			LayoutManager.ProcessCollectionChanged(action, index, count);
		}

		#region Property Change handler

		void OnTreeViewAdapterChanged(TreeViewAdapter oldValue, TreeViewAdapter newValue)
		{
			// Returns early when the new adapter is null; otherwise the adapter is pointed back at
			// this tree view.
			if (Adapter == null || IsInDisposing)
				return;

			if (newValue != null)
				newValue.TreeView = this;

			if (ItemsSource != null)
			{
				if (this.View != null)
				{
					// A bound view only has its root repointed at its own Nodes and its cache
					// reset.
					this.View.RootNode.RootNodes = this.View.Nodes;
					this.View.RootNode.ResetCache = true;
					this.View.RootNode.SetDirty();
				}
			}
			else
			{
				// In the constructor, Nodes is assigned before Adapter, and that assignment builds
				// the unbound View read here.
				if (View.RootNode.RootNodes != null)
					this.Nodes = View.RootNode.RootNodes;
				else
				{
					View.RootNode.RootNodes = Nodes;
					View.RootNode.ResetCache = true;
					View.RootNode.SetDirty();
				}
			}

			if (!IsViewLoaded)
				return;

			RefreshLayoutandView();
			RefreshTreeView(true);
		}

		void OnItemHeightChanged(double oldValue, double newValue)
		{
			if (!this.IsViewLoaded || this.IsInDisposing)
				return;

			// The new line size is converted to pixels with Density, as in RefreshLayoutandView.
			this.TreeNodeContainer.SetDefaultLineSize(newValue * Density);
			LayoutManager.UpdateSelectedItems();

			this.TreeNodeContainer.InvalidateForceLayout();
		}

		void OnNodesChanged(TreeViewNodeCollection oldValue, TreeViewNodeCollection newValue)
		{
			if (IsInDisposing)
				return;

			// Without an ItemsSource, Nodes is the data, so a new unbound view is built over it.
			if (ItemsSource == null)
				CreateTreeUnboundCollectionView();
			else if (FormsTreeView != null)
				FormsTreeView.Nodes = this.Nodes;
		}

		void OnIndentationChanged(double oldValue, double newValue)
		{
			if (!this.IsViewLoaded || this.IsInDisposing)
				return;

			// Indentation, expander position, expander width and child property changes all
			// recreate node views (true) because these change each row's layout.
			LayoutManager.ResetTreeViewItems(ItemType.Unknown, true);
			LayoutManager.UpdateSelectedItems();
			TreeNodeContainer.InvalidateForceLayout();
		}

		void OnExpanderPositionChanged(ExpanderPosition oldValue, ExpanderPosition newValue)
		{
			if (!this.IsViewLoaded || this.IsInDisposing)
				return;

			LayoutManager.ResetTreeViewItems(ItemType.Unknown, true);
			LayoutManager.UpdateSelectedItems();

			TreeNodeContainer.InvalidateForceLayout();
		}

		void OnExpanderWidthChanged(double oldValue, double newValue)
		{
			if (!this.IsViewLoaded || this.IsInDisposing)
				return;

			LayoutManager.ResetTreeViewItems(ItemType.Unknown, true);
			LayoutManager.UpdateSelectedItems();
			TreeNodeContainer.InvalidateForceLayout();
		}

		void OnChildPropertyChanged(string oldValue, string newValue)
		{
			if (!this.IsViewLoaded || this.IsInDisposing)
				return;

			LayoutManager.ResetTreeViewItems(ItemType.Unknown, true);
			TreeNodeContainer.InvalidateForceLayout();
		}

		private void OnHierarchyPropertyDescriptorsChanged(HierarchyPropertyDescriptors oldValue, HierarchyPropertyDescriptors newValue)
		{
			if (!IsViewLoaded || IsInDisposing || ItemsSource == null)
				return;

			// New descriptors rebuild the bound view from the current ItemsSource.
			CreateTreeCollectionView(ItemsSource);
		}

		void OnFullRowSelectChanged(bool oldValue, bool newValue)
		{
			if (!this.IsViewLoaded)
				return;

			// Selection visuals are refreshed only when something is selected.
			if (this.SelectedItems.Count > 0)
			{
				LayoutManager.ResetTreeViewItems(ItemType.Unknown, false);
				if (this.ActualVisual == VisualMarker.Material)
					LayoutManager.UpdateEffectsView();

				LayoutManager.UpdateSelectedItems();
				this.TreeNodeContainer.InvalidateForceLayout();
			}
		}

		void OnSelectedItemsChanged(ObservableCollection<object> oldValue, ObservableCollection<object> newValue)
		{
			if (IsInDisposing)
				return;

			// The change handler moves from the old collection to the new one.
			if (oldValue != null)
				oldValue.CollectionChanged -= SelectedItemsCollectionChanged;

			if (newValue == null)
				return;

			if (newValue != null)
				newValue.CollectionChanged += SelectedItemsCollectionChanged;

			// Items already in the new collection are sent to the controller as a Reset.
			if (SelectedItems.Count > 0)
				this.SelectedItemsCollectionChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));

			// The inequality check means an assignment coming back from FormsTreeView with the
			// same collection stops there.
			if (FormsTreeView != null && FormsTreeView.SelectedItems != newValue)
				FormsTreeView.SelectedItems = newValue;
		}

		void OnCurrentItemChanged(object oldValue, object newValue)
		{
			if (IsInDisposing || this.SelectionController == null)
				return;

			this.SelectionController.ProcessCurrentItemChanged(oldValue, newValue);
		}

		void OnSelectedItemChanged(object oldValue, object newValue)
		{
			if (IsInDisposing || this.SelectionController == null)
				return;

			this.SelectionController.ProcessSelectedItemChanged(oldValue, newValue);
		}

		private void SelectedItemsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			if (IsInDisposing || this.SelectionController == null)
				return;

			this.SelectionController.ProcessSelectedItemsCollectionChanged(e);
		}

		void OnSelectionBackgroundColorChanged(object oldValue, object newValue)
		{
			if (!IsViewLoaded)
				return;

			// Items are reset even when nothing is selected; the selection update and relayout
			// need nodes and a selection.
			LayoutManager.ResetTreeViewItems(ItemType.Unknown, false);
			if (Nodes.Count > 0 && SelectedItems.Count > 0)
			{
				LayoutManager.UpdateSelectedItems();
				this.TreeNodeContainer.InvalidateForceLayout();
			}
		}

		void OnSelectionForegroundColorChanged(object oldValue, object newValue)
		{
			if (!IsViewLoaded)
				return;

			LayoutManager.ResetTreeViewItems(ItemType.Unknown, false);
			if (Nodes.Count > 0 && SelectedItems.Count > 0)
			{
				LayoutManager.UpdateSelectedItems();
				this.TreeNodeContainer.InvalidateForceLayout();
			}
		}

		void OnContentForegroundColorChanged(object oldValue, object newValue)
		{
			if (!IsViewLoaded || this.IsInDisposing)
				return;

			// Content and expander colors refresh every item's view without recreating it.
			LayoutManager.ResetTreeViewItems(ItemType.Unknown, false);
			LayoutManager.UpdateSelectedItems();
			TreeNodeContainer.InvalidateForceLayout();
		}

		void OnExpanderColorChanged(object oldValue, object newValue)
		{
			if (!IsViewLoaded || this.IsInDisposing)
				return;

			LayoutManager.ResetTreeViewItems(ItemType.Unknown, false);
			LayoutManager.UpdateSelectedItems();
			TreeNodeContainer.InvalidateForceLayout();
		}

		void OnItemsSourceChanged(object oldValue, object newValue)
		{
			if (IsInDisposing)
				return;

			// Runs even when the new value is null, which replaces Nodes with an empty unbound
			// collection.
			this.CreateTreeCollectionView(ItemsSource);
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// The order matters: Nodes builds an unbound View (its handler uses LayoutManager), and
		/// the Adapter handler then reads that View. SelectionController is created after
		/// SelectedItems, whose empty collection raises no Reset.
		/// </summary>
		void InitializeTreeView()
		{
			LayoutManager = new LinearLayout();
			SelectedItems = new ObservableCollection<object>();
			Nodes = new TreeViewNodeCollection(null);
			HierarchyPropertyDescriptors = new HierarchyPropertyDescriptors();
			Adapter = new TreeViewAdapter();
			this.ItemGenerator = new ItemGenerator(this);
			LayoutManager.TreeView = this;
			this.SelectionController = new SelectionController(this);
			this.SetBackgroundColor(Color.Transparent);
			this.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
		}

		void InitializeContainer()
		{
			// The container sits inside the scroll view, and the scroll view is added to this
			// layout only if it is not already a child.
			this.TreeNodeContainer = new TreeNodeContainer(this.Context);
			this.ExtendedScrollView = new ExtendedScrollView(this.Context);
			this.TreeNodeContainer.TreeViewLayoutManager = this.LayoutManager;
			this.TreeNodeContainer.TreeViewLayoutManager.TreeView = this;

			this.ExtendedScrollView.AddView(this.TreeNodeContainer);

			if (this.ExtendedScrollView != null && this.IndexOfChild(this.ExtendedScrollView) == -1)
				this.AddView(this.ExtendedScrollView);
		}

		void RefreshLayoutandView()
		{
			// Marks the view loaded, reconnects the layout manager, resets items and sets the
			// default row height in pixels.
			this.IsViewLoaded = true;
			this.TreeNodeContainer.TreeViewLayoutManager = this.LayoutManager;
			this.TreeNodeContainer.TreeViewLayoutManager.TreeView = this;
			this.TreeNodeContainer.TreeViewLayoutManager.ResetTreeViewItems();
			this.TreeNodeContainer.SetDefaultLineSize(ItemHeight * Density);
		}

		void UnWireEvents()
		{
			if (this.SelectedItems != null)
				this.SelectedItems.CollectionChanged -= SelectedItemsCollectionChanged;
		}

		void ValidateCollapsedNode(TreeViewNodeCollection nodes, TreeViewNode item)
		{
			// Depth-first search by reference. The return ends only the current level's loop, so
			// enclosing levels keep searching their remaining siblings.
			foreach (TreeViewNode node in nodes)
			{
				if (node == item)
				{
					ExpandParent(node);
					return;
				}

				ValidateCollapsedNode(node.ChildNodes, item);
			}
		}

		void ValidateCollapsedNode(TreeViewNodeCollection nodes, object dataObject)
		{
			foreach (TreeViewNode node in nodes)
			{
				if (node.Content == dataObject)
				{
					ExpandParent(node);
					return;
				}

				ValidateCollapsedNode(node.ChildNodes, dataObject);
			}
		}

		void ExpandParent(TreeViewNode node)
		{
			// Walks up from the nearest parent to the root, setting IsExpanded on each collapsed
			// ancestor that has children.
			if (node.ParentNode == null)
				return;

			if (node.ParentNode.HasChildNodes && !node.ParentNode.IsExpanded)
				node.ParentNode.IsExpanded = true;

			ExpandParent(node.ParentNode);
		}
		#endregion
	}
}
