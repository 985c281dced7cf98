// Stand-in for Syncfusion's scroll axis (Syncfusion.GridCommon.ScrollAxis): the pixel sizes of the
// lines, each the default size until set, and an axis that tells which lines a viewport RenderSize
// high shows at the scroll bar's value, where in the viewport each starts, and how far lines reach.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Syncfusion.GridCommon.ScrollAxis
{
    public interface IScrollBar
    {
        double Minimum { get; }

        double Value { get; set; }
    }

    public interface ILineSizeHost
    {
        int LineCount { get; }

        double this[int index] { get; }
    }

    public interface IDistancesHost
    {
        DistanceCounterCollection Distances { get; }
    }

    public class ScrollInfo : IScrollBar
    {
        public double Minimum => 0;

        public double Value { get; set; }
    }

    public class LineSizeCollection : ILineSizeHost, IDistancesHost
    {
        // NaN: the line has the default size.
        private readonly List<double> sizes = new List<double>();

        public double DefaultLineSize { get; set; }

        public int LineCount => sizes.Count;

        public double this[int index] => index < sizes.Count && !double.IsNaN(sizes[index]) ? sizes[index] : DefaultLineSize;

        public DistanceCounterCollection Distances => new DistanceCounterCollection(this);

        public void SetRange(int from, int to, double size)
        {
            for (int i = from; i <= to; i++)
                sizes[i] = size;
        }

        public void InsertLines(int insertAtLine, int count, object moveLines = null) => sizes.InsertRange(insertAtLine, Enumerable.Repeat(double.NaN, count));

        public void RemoveLines(int removeAtLine, int count, object moveLines = null) => sizes.RemoveRange(removeAtLine, count);

        public void ResetLines()
        {
            for (int i = 0; i < sizes.Count; i++)
                sizes[i] = double.NaN;
        }

        /// <summary>
        /// Distances are summed when asked, so there is nothing to hold back.
        /// </summary>
        public void SuspendUpdates()
        {
        }

        public void ResumeUpdates()
        {
        }
    }

    public class DistanceCounterCollection
    {
        private readonly ILineSizeHost lines;

        internal DistanceCounterCollection(ILineSizeHost lines) => this.lines = lines;

        /// <summary>
        /// How far the lines before the index reach.
        /// </summary>
        public double GetCumulatedDistanceAt(int index)
        {
            double distance = 0;
            for (int i = 0; i < index; i++)
                distance += lines[i];
            return distance;
        }
    }

    public readonly struct DoubleSpan
    {
        public DoubleSpan(double start, double end)
        {
            Start = start;
            End = end;
        }

        public double Start { get; }

        public double End { get; }
    }

    public class VisibleLineInfo
    {
        internal VisibleLineInfo(int lineIndex, double origin, double size, double clippedCornerExtent)
        {
            LineIndex = lineIndex;
            Origin = origin;
            Size = size;
            ClippedCornerExtent = clippedCornerExtent;
        }

        public int LineIndex { get; }

        /// <summary>
        /// Where the line starts in the viewport.
        /// </summary>
        public double Origin { get; }

        public double Size { get; }

        /// <summary>
        /// How much of the line lies past the viewport's end.
        /// </summary>
        public double ClippedCornerExtent { get; }
    }

    public class VisibleLinesCollection : List<VisibleLineInfo>
    {
        public int FirstBodyVisibleIndex => 0;

        public int LastBodyVisibleIndex => Count - 1;

        public VisibleLineInfo GetVisibleLineAtLineIndex(int lineIndex) => Find(line => line.LineIndex == lineIndex);
    }

    /// <summary>
    /// The visible lines are worked out anew on each call, from the scroll bar's value, RenderSize and
    /// the line sizes, so nothing is kept to mark dirty or to update.
    /// </summary>
    public class ScrollAxisBase
    {
        private readonly IScrollBar scrollBar;

        protected ScrollAxisBase(IScrollBar scrollBar, ILineSizeHost lines)
        {
            this.scrollBar = scrollBar;
            Lines = lines;
        }

        public string Name { get; set; }

        /// <summary>
        /// The viewport's height.
        /// </summary>
        public double RenderSize { get; set; }

        public VisibleLineInfo LastBodyVisibleLine => GetVisibleLines(false).LastOrDefault();

        public VisibleLinesCollection GetVisibleLines(bool recalculate)
        {
            var visible = new VisibleLinesCollection();
            var offset = scrollBar.Value - scrollBar.Minimum;
            double position = 0;
            for (int i = 0; i < Lines.LineCount && position < offset + RenderSize; i++)
            {
                var size = Lines[i];
                if (position + size > offset)
                    visible.Add(new VisibleLineInfo(i, position - offset, size, Math.Max(0, position + size - offset - RenderSize)));
                position += size;
            }

            return visible;
        }

        public VisibleLineInfo GetVisibleLineAtLineIndex(int lineIndex) => GetVisibleLines(false).GetVisibleLineAtLineIndex(lineIndex);

        /// <summary>
        /// Where the first line starts and the last one ends in the viewport, cut at its end.
        /// </summary>
        public DoubleSpan GetVisibleLinesClipPoints(int firstIndex, int lastIndex)
        {
            var visible = GetVisibleLines(false);
            var last = visible.GetVisibleLineAtLineIndex(lastIndex);
            return new DoubleSpan(visible.GetVisibleLineAtLineIndex(firstIndex).Origin, Math.Min(last.Origin + last.Size, RenderSize));
        }

        public void MarkDirty()
        {
        }

        public void UpdateScrollBar()
        {
        }

        public void Dispose()
        {
        }

        protected ILineSizeHost Lines { get; }
    }

    public class PixelScrollAxis : ScrollAxisBase
    {
        private readonly IDistancesHost distances;

        public PixelScrollAxis(IScrollBar scrollBar, ILineSizeHost lines, IDistancesHost distances) : base(scrollBar, lines) => this.distances = distances;

        public DistanceCounterCollection Distances => distances.Distances;

        public double TotalExtent => Distances.GetCumulatedDistanceAt(Lines.LineCount);
    }

    /// <summary>
    /// 002 makes it only on a path it never takes; it scrolls as the pixel axis does.
    /// </summary>
    public class LineScrollAxis : ScrollAxisBase
    {
        public LineScrollAxis(IScrollBar scrollBar, ILineSizeHost lines) : base(scrollBar, lines)
        {
        }
    }
}
