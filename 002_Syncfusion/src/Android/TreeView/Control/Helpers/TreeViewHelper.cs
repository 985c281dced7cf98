/*
 * Extension helpers that the Android tree view uses on its native views for adding and removing
 * children, visibility, layout, scroll position and template selection. UpdateScrollPosition
 * clamps a requested offset against the node container's total extent before it scrolls the
 * ExtendedScrollView. GetDataTemplate resolves the Forms expander or item template and runs a
 * DataTemplateSelector against the node when there is one. The two Validate methods compare that
 * result, or the expander's kind, with what the item's view currently holds. They only set reload
 * flags on the item info and leave rebuilding the views to others.
 */
using System.Collections.Generic;
using Android.Content;
using Android.Views;
using Android.Widget;
using System.Collections;
using Android.OS;
using Syncfusion.GridCommon.ScrollAxis;
using Android.Runtime;

namespace Syncfusion.Android.TreeView.Control.Helpers
{
    /// <summary>
    /// Preserve with AllMembers keeps the Xamarin linker from stripping these members.
    /// </summary>
    [Preserve(AllMembers = true)]
    internal static class TreeViewHelper
    {
        #region Internal Methods

        /// <summary>
        /// Only requests a new layout pass. Nothing is invalidated for drawing here.
        /// </summary>
        internal static void InvalidateForceLayout(this View view)
        {
            view.RequestLayout();
        }

        /// <summary>
        /// Adds child only when it is not already in element. When needtorefreshchild is set and
        /// the group has children, the view at index is removed first if that index exists, so
        /// child takes its slot. Otherwise child is appended at the end and index is ignored.
        /// </summary>
        internal static void AddChildInView(this ViewGroup element, global::Android.Views.View child, bool needtorefreshchild = false, int index = 0)
        {
            if (child == null)
            {
                return;
            }

            if (element.IndexOfChild(child) == -1)
            {
                if (needtorefreshchild && element.ChildCount > 0)
                {
                    if (index < element.ChildCount)
                    {
                        element.RemoveViewAt(index);
                    }

                    // A measure spec of 0 is UNSPECIFIED mode with size 0, so the group is
                    // measured without constraints before the insert.
                    element.Measure(0, 0);
                    element.AddView(child, index);
                }
                else
                {
                    element.AddView(child);
                }
            }
        }

        /// <summary>
        /// Removes all child views when there are any. An empty group is left untouched.
        /// </summary>
        internal static void RemoveChildrens(this ViewGroup element, bool needToRefresh = false)
        {
            if (element.ChildCount > 0)
            {
                element.RemoveAllViews();
            }
        }

        /// <summary>
        /// Returns true whenever the view is not Visible, so Invisible and Gone both count. It
        /// returns false only for Visible.
        /// </summary>
        internal static bool CheckItemVisibility(this View element)
        {
            if (element.Visibility != ViewStates.Visible)
            {
                return true;
            }

            return false;
        }

        internal static void SetItemVisibility(this View element, bool isVisible)
        {
            // Hidden items use Gone, so they take no layout space rather than just not drawing.
            element.Visibility = isVisible ? ViewStates.Visible : ViewStates.Gone;
        }

        /// <summary>
        /// Doubles are truncated to ints, and x, y, width and y + height are passed as Android's
        /// left, top, right and bottom. For example, x 0, y 40, width 300, height 50 gives
        /// Layout(0, 40, 300, 90).
        /// </summary>
        internal static void LayoutItem(this View element, double x, double y, double width, double height)
        {
            element.Layout((int)x, (int)y, (int)width, (int)(height + y));
        }

        internal static bool ContainsChildren(this ViewGroup element)
        {
            return element.ChildCount > 0;
        }

        /// <summary>
        /// Each element is cast to T lazily, only as it is enumerated, so an element of another
        /// type throws InvalidCastException only when it is reached. No list is built.
        /// </summary>
        internal static IEnumerable<T> ToList<T>(this IEnumerable items)
        {
            foreach (T item in items)
                yield return item;
        }

        internal static void UpdateScrollPosition(this SfTreeView treeView, double position, bool disableAnimation)
        {
            double scrollOffset = position;

            // Clamps so the viewport never runs past the content. With TotalExtent 1000, a view
            // height of 400 and position 800, the offset becomes 600. Content shorter than the
            // view gives a negative value, which then becomes 0.
            if (scrollOffset + treeView.ExtendedScrollView.Height > treeView.TreeNodeContainer.TotalExtent)
            {
                scrollOffset = (int)treeView.TreeNodeContainer.TotalExtent - treeView.ExtendedScrollView.Height;
            }

            position = scrollOffset < 0 ? 0 : scrollOffset;

            // Without animation, the jump is posted to the tree view's queue, so it runs after the
            // current layout work. It is skipped if the scroll view or its scroller is gone by
            // then. The animated path scrolls at once.
            if (disableAnimation)
            {
                treeView.Post(new Java.Lang.Runnable(() =>
                {
                    if (treeView.ExtendedScrollView != null && treeView.ExtendedScrollView.Scroller != null)
                    {
                        treeView.ExtendedScrollView.ScrollTo(0, (int)position);
                    }
                }));
            }
            else
            {
                treeView.ExtendedScrollView.SmoothScrollTo(0, (int)position);
            }
        }        

        internal static double GetNativeScrollOffset(this ExtendedScrollView nativeScrollView)
        {
            // Current vertical offset of the scroll view in pixels.
            return nativeScrollView.ScrollY;
        }
        #endregion

        /// <summary>
        /// Picks the expander or item template from the Forms tree view. A selector is resolved
        /// against the item's node, so the result can differ per node.
        /// </summary>
        internal static Xamarin.Forms.DataTemplate GetDataTemplate(this SfTreeView nativetTreeView, TreeViewItemInfoBase treeViewItemInfo, bool isExpanderView)
        {
            var treeView = nativetTreeView.FormsTreeView;

            var template = isExpanderView ? treeView.ExpanderTemplate : treeView.ItemTemplate;

            if (template is Xamarin.Forms.DataTemplateSelector selector)
            {
                template = selector.SelectTemplate(treeViewItemInfo.Node, treeView);
            }

            return template;
        }

        /// <summary>
        /// Resolves the template the item should use now. If the item's view holds a different
        /// expander or content template, the matching reload flag is set, and a flag already set
        /// stays as it is. Returns null when the item has no view yet, although the template is
        /// still resolved first.
        /// </summary>
        internal static Xamarin.Forms.DataTemplate ValidateExpanderAndContentViewToRefresh(this SfTreeView treeView, TreeViewItemInfoBase itemInfoBase, bool isExpanderView)
        {
            Xamarin.Forms.DataTemplate uiTemplate = GetDataTemplate(treeView, itemInfoBase, isExpanderView);

            var nativeTreeViewItem = itemInfoBase.TreeNodeView;

            if (nativeTreeViewItem == null)
            {
                return null;
            }

            if (isExpanderView && nativeTreeViewItem.ExpanderTemplate != uiTemplate && !itemInfoBase.NeedToReloadExpanderView)
            {
                itemInfoBase.NeedToReloadExpanderView = true;
            }
            else if (!isExpanderView && nativeTreeViewItem.ContentViewTemplate != uiTemplate && !itemInfoBase.NeedToReloadContentView)
            {
                itemInfoBase.NeedToReloadContentView = true;
            }

            return uiTemplate;
        }

        /// <summary>
        /// Marks the expander for reload when its kind no longer matches the node. A ProgressBar is
        /// expected while ShowExpanderAnimation is true and none otherwise. For example, if
        /// animation is on and the expander view is not a ProgressBar, the flag is set.
        /// </summary>
        internal static void ValidateExpanderView(this SfTreeView treeView, TreeViewItemInfoBase itemInfoBase)
        {
            if (itemInfoBase.TreeNodeView == null)
            {
                return;
            }

            var showExpander = itemInfoBase.Node.ShowExpanderAnimation;  

            var animationView = itemInfoBase.TreeNodeView.ExpanderView as ProgressBar;

            if (showExpander && animationView == null ||

               !showExpander && animationView != null && !itemInfoBase.NeedToReloadExpanderView)
            {
                itemInfoBase.NeedToReloadExpanderView = true;
            }
        }
    }
}
