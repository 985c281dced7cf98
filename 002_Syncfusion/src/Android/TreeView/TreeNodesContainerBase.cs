/*
 * TreeNodesContainerBase is a FrameLayout that keeps row heights in a LineSizeCollection and maps
 * them to pixels through a lazily built pixel scroll axis tied to a ScrollInfo scroll bar. Row
 * count, inserts and removals edit the line collection. TotalExtent, GetCumulativeDistance and
 * ScrollOffset read the axis and the scroll bar. Item realization and arrangement go to
 * TreeViewLayoutManager, which must be set before EnsureItems or ArrangeItems run. Dispose clears
 * the children and also disposes the hosting ExtendedScrollView and the scroll axis.
 */
using System;
using Android.Content;
using Android.Views;
using Android.Widget;
using System.Drawing;
using Syncfusion.GridCommon.ScrollAxis;
using Android.Runtime;
using Syncfusion.Android.TreeView.Control.Helpers;

namespace Syncfusion.Android.TreeView
{
    [Preserve(AllMembers = true)]
    internal class TreeNodesContainerBase : FrameLayout, IDisposable
    {
        private IScrollBar scrollBar;

        private ScrollAxisBase scrollRows;

        /// <summary>
        /// Built on first read from ScrollBar and RowHeights, so RowHeights must already exist. The
        /// constructor creates it.
        /// </summary>
        public ScrollAxisBase ScrollRows
        {
            get
            {
                if (this.scrollRows == null)
                {
                    // pixelScroll is true, so this is a PixelScrollAxis, which TotalExtent and
                    // GetCumulativeDistance cast to.
                    this.scrollRows = CreateScrollAxis(true, ScrollBar, RowHeights);
                    this.scrollRows.Name = "ScrollRows";
                }
                return this.scrollRows;
            }
            internal set
            {
                if (value != this.scrollRows)
                {
                    this.scrollRows = value;
                }
            }
        }

        internal ExtendedScrollView ScrollOwner
        {
            // Null when this container is not hosted directly in an ExtendedScrollView.
            get
            {
                if (this.Parent is ExtendedScrollView)
                {
                    return this.Parent as ExtendedScrollView;
                }
                else
                {
                    return null;
                }
            }
        }

        internal LayoutBase TreeViewLayoutManager { get; set; }

        internal LineSizeCollection RowHeights { get; private set; }

        internal IScrollBar ScrollBar
        {
            get
            {
                // Created on first use and reused after that.
                return this.scrollBar ?? (this.scrollBar = new ScrollInfo());
            }
        }

        internal double TotalExtent
        {
            get
            {
                return (this.ScrollRows as PixelScrollAxis).TotalExtent;
            }
        }

        internal int RowCount
        {
            get
            {
                return GetRowCount();
            }
            set
            {
                SetRowCount(value);
            }
        }

        /// <summary>
        /// The offset is measured relative to the scroll bar's minimum, and negative values are
        /// ignored. A layout is requested only when the value actually changes. With Minimum 0 and
        /// Value 100, setting 100 requests nothing, while setting 150 requests a layout.
        /// </summary>
        internal double ScrollOffset
        {
            get
            {
                return this.ScrollBar.Value - this.ScrollBar.Minimum;
            }
            set
            {
                if (value < 0)
                {
                    return;
                }

                double scrollvalue = value + this.ScrollBar.Minimum;
                if (this.ScrollBar.Value != scrollvalue)
                {
                    this.ScrollBar.Value = scrollvalue;
                    this.InvalidateForceLayout();
                }
                else
                {
                    this.ScrollBar.Value = scrollvalue;
                }

                scrollvalue = 0;
            }
        }

        internal TreeNodesContainerBase(Context context)
            : base(context)
        {
            OnCreateLineSizeCollection();
        }

        internal void ResetRowHeights()
        {
            this.RowHeights.ResetLines();
        }

        internal void UpdateScrollBar()
        {
            this.ScrollRows.UpdateScrollBar();
        }

        internal void InsertRows(int insertAtRowIndex, int count)
        {
            this.RowHeights.InsertLines(insertAtRowIndex, count, null);
        }

        internal void RemoveRows(int removeAtRowIndex, int count)
        {
            this.RowHeights.RemoveLines(removeAtRowIndex, count, null);
        }

        internal void SetDefaultLineSize(double size)
        {
            this.RowHeights.DefaultLineSize = size;
        }

        /// <summary>
        /// RenderSize is the viewport height the axis uses to decide which lines are visible. It is
        /// written only when it changes.
        /// </summary>
        internal void UpdateAxis(Size availableSize)
        {
            if (availableSize.Height != this.ScrollRows.RenderSize)
            {
                this.ScrollRows.RenderSize = availableSize.Height;
            }
        }

        internal void EnsureItems()
        {
            // The layout manager is called only when at least one line is visible.
            var visibleLines = this.TreeViewLayoutManager.GetVisibleLines();
            if (visibleLines.Count > 0)
            {
                this.TreeViewLayoutManager.EnsureItems(visibleLines);
            }

            visibleLines = null;
        }

        /// <summary>
        /// A negative index gives 0. Otherwise the result is the axis distance up to that row, so
        /// three 40-pixel rows before index 3 give 120.
        /// </summary>
        internal double GetCumulativeDistance(int itemIndex)
        {
            double cumulateiveDistance = 0;
            if (itemIndex >= 0)
            {
                cumulateiveDistance = (this.ScrollRows as PixelScrollAxis).Distances.GetCumulatedDistanceAt(itemIndex);
            }
            else
            {
                cumulateiveDistance = 0;
            }

            return cumulateiveDistance;
        }

        internal void ClearChildren()
        {
            this.RemoveChildrens(true);
        }

        /// <summary>
        /// The child is appended at the end unless it is already present, because no refresh is
        /// requested.
        /// </summary>
        internal void AddChild(View child, int index = 0)
        {
            this.AddChildInView(child, index: index);
        }

        internal void ArrangeItems(Size size)
        {
            this.TreeViewLayoutManager.ArrangeItems(size: size);
        }        

        /// <summary>
        /// Returns early when called from a finalizer. Children are cleared and the hosting
        /// ExtendedScrollView is disposed with this container, then the scroll axis and row heights
        /// are released.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing == false)
                return;

            this.scrollBar = null;
            this.TreeViewLayoutManager = null;
            this.ClearChildren();
            if (this.ScrollOwner != null)
            {
                this.ScrollOwner.Dispose();
            }

            if (this.ScrollRows != null)
            {
                this.ScrollRows.Dispose();
            }

            if (scrollRows != null)
            {
                scrollRows.Dispose();
                scrollRows = null;
            }

            this.RowHeights = null;
            base.Dispose(disposing);
        }

        /// <summary>
        /// Virtual so a derived container can supply another axis. The line collection is passed as
        /// the line size host and, for pixel scrolling, also as the distances host.
        /// </summary>
        protected virtual ScrollAxisBase CreateScrollAxis(bool pixelScroll, IScrollBar scrollBar, ILineSizeHost lineSizes)
        {
            if (pixelScroll)
            {
                return new PixelScrollAxis(scrollBar, lineSizes, lineSizes as IDistancesHost);
            }

            return new LineScrollAxis(scrollBar, lineSizes);
        }

        /// <summary>
        /// Grows or shrinks at the end of the collection. From 10 rows, a value of 14 inserts 4 at
        /// index 10, and a value of 6 removes 4 starting at index 6.
        /// </summary>
        private void SetRowCount(int value)
        {
            if (value == this.RowCount)
                return;

            if (value > this.RowCount)
            {
                this.InsertRows(this.RowCount, value - this.RowCount);
            }
            else if (value < this.RowCount)
            {
                this.RemoveRows(value, this.RowCount - value);
            }

            // Marks the axis dirty so that its distances are recomputed for the new count.
            this.ScrollRows.MarkDirty();
        }

        private int GetRowCount()
        {
            return this.RowHeights.LineCount;
        }

        private LineSizeCollection OnCreateLineSizeCollection()
        {
            this.RowHeights = new LineSizeCollection();
            return this.RowHeights;
        }
    }
}
