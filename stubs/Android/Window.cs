// Stand-in for the phone's screen and finger: a window that attaches one view, runs its measure and
// layout passes and the main looper's messages, delivers taps, long presses and scrolls, and lists the
// texts it shows where it shows them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Android.Content.Res;
using Android.OS;
using Android.Views;
using Android.Widget;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using ScrollView = Android.Widget.ScrollView;
using View = Android.Views.View;

namespace AndroidHost
{
    public class Window : IViewParent
    {
        /// <summary>
        /// The passes a frame runs at most: a view may ask for another layout in every measure.
        /// </summary>
        private const int Passes = 8;

        private View content;

        public Window(int width, int height, float density = 1)
        {
            Width = width;
            Height = height;
            Resources.System.DisplayMetrics.Density = density;
        }

        public int Width { get; }

        public int Height { get; }

        public bool IsLayoutRequested { get; private set; }

        public void RequestLayout() => IsLayoutRequested = true;

        /// <summary>
        /// Attaches the view and shows it. A renderer's Forms element is laid out at the window's size,
        /// as Forms' platform lays out the page it shows.
        /// </summary>
        public void SetContent(View view)
        {
            content = view;
            view.Parent = this;
            if (view is IVisualElementRenderer renderer)
            {
                var density = Resources.System.DisplayMetrics.Density;
                renderer.Element.Layout(new Rectangle(0, 0, Width / density, Height / density));
            }

            view.DispatchAttachedToWindow();
            view.RequestLayout();
            Frame();
        }

        /// <summary>
        /// Runs the layout passes asked for and the messages due, as frames do until nothing is left.
        /// </summary>
        public void Frame()
        {
            for (int pass = 0; pass < Passes && (IsLayoutRequested || Looper.MainLooper.HasDue); pass++)
            {
                if (IsLayoutRequested)
                {
                    IsLayoutRequested = false;
                    content.Measure(View.MeasureSpec.MakeMeasureSpec(Width, MeasureSpecMode.Exactly), View.MeasureSpec.MakeMeasureSpec(Height, MeasureSpecMode.Exactly));
                    content.Layout(0, 0, Width, Height);
                }

                Looper.MainLooper.Advance(0);
            }
        }

        /// <summary>
        /// Lets the milliseconds pass, with the messages and frames they bring.
        /// </summary>
        public void Wait(long millis)
        {
            Looper.MainLooper.Advance(millis);
            Frame();
        }

        /// <summary>
        /// A finger down and up at the point, then a pause longer than a double tap's.
        /// </summary>
        public void Tap(int x, int y)
        {
            Touch(MotionEventActions.Down, x, y);
            Touch(MotionEventActions.Up, x, y);
            Wait(300);
        }

        public void LongPress(int x, int y)
        {
            Touch(MotionEventActions.Down, x, y);
            Wait(600);
            Touch(MotionEventActions.Up, x, y);
            Wait(300);
        }

        /// <summary>
        /// Scrolls the first scroll view by dy pixels, as a finger dragging it does.
        /// </summary>
        public void Scroll(int dy)
        {
            var scrollView = Views(content).OfType<ScrollView>().First();
            scrollView.ScrollTo(scrollView.ScrollX, scrollView.ScrollY + dy);
            Frame();
        }

        /// <summary>
        /// The texts shown, where they are shown, and whether a coloured background is behind them.
        /// </summary>
        public List<Shown> Shows()
        {
            var shown = new List<Shown>();
            Collect(content, new Rect(0, 0, Width, Height), false, shown);
            return shown;
        }

        /// <summary>
        /// A line for each row of texts, top to bottom, each text in the column of its place (a column
        /// for every ten density-independent pixels), in brackets when a coloured background is behind it.
        /// </summary>
        public string Describe()
        {
            var density = Resources.System.DisplayMetrics.Density;
            var lines = new List<string>();
            foreach (var row in Shows().GroupBy(s => s.Bounds.Top).OrderBy(row => row.Key))
            {
                var line = new StringBuilder();
                foreach (var text in row.OrderBy(s => s.Bounds.Left))
                {
                    var column = (int)(text.Bounds.Left / density / 10);
                    line.Append(' ', Math.Max(column - line.Length, line.Length == 0 ? 0 : 1));
                    line.Append(text.Highlighted ? $"[{text.Text}]" : text.Text);
                }

                lines.Add(line.ToString());
            }

            return string.Join(Environment.NewLine, lines);
        }

        /// <summary>
        /// The views it holds: the window's view first, each before the views in it.
        /// </summary>
        public IEnumerable<View> Views() => Views(content);

        private void Touch(MotionEventActions action, int x, int y)
        {
            content.DispatchTouchEvent(new MotionEvent(action, x, y));
            Frame();
        }

        private static IEnumerable<View> Views(View view) =>
            view is ViewGroup group ? Enumerable.Range(0, group.ChildCount).SelectMany(i => Views(group.GetChildAt(i))).Prepend(view) : new[] { view };

        private static void Collect(View view, Rect clip, bool highlighted, List<Shown> shown)
        {
            var location = new int[2];
            view.GetLocationOnScreen(location);
            var bounds = new Rect(location[0], location[1], location[0] + view.Width, location[1] + view.Height);
            var visible = clip.Intersection(bounds);
            if (view.Visibility != ViewStates.Visible || visible.IsEmpty)
                return;
            highlighted |= view.Background?.Fill.A > 0;
            var text = view switch
            {
                TextView textView => textView.Text,
                IVisualElementRenderer renderer when view is ViewGroup { ChildCount: 0 } => string.Join(" ", Texts(renderer.Element)),
                _ => null,
            };
            if (!string.IsNullOrEmpty(text))
                shown.Add(new Shown(Escape(text), bounds, highlighted));
            for (int i = 0; i < (view as ViewGroup)?.ChildCount; i++)
                Collect(((ViewGroup)view).GetChildAt(i), visible, highlighted, shown);
        }

        /// <summary>
        /// The texts of the visible labels in a Forms element.
        /// </summary>
        private static IEnumerable<string> Texts(Element element)
        {
            if (element is VisualElement { IsVisible: false })
                return Enumerable.Empty<string>();
            return ((IElementController)element).LogicalChildren.SelectMany(Texts).Prepend((element as Label)?.Text).Where(text => !string.IsNullOrEmpty(text));
        }

        /// <summary>
        /// A private-use character is an icon font's glyph: it is written as its code, &lt;E703&gt;.
        /// </summary>
        private static string Escape(string text) => string.Concat(text.Select(c =>
            char.GetUnicodeCategory(c) == UnicodeCategory.PrivateUse ? $"<{(int)c:X4}>" : c.ToString()));

        public record Shown(string Text, Rect Bounds, bool Highlighted);

        /// <summary>
        /// A rectangle on the screen, in pixels.
        /// </summary>
        public record Rect(int Left, int Top, int Right, int Bottom)
        {
            public bool IsEmpty => Left >= Right || Top >= Bottom;

            public int CenterX => (Left + Right) / 2;

            public int CenterY => (Top + Bottom) / 2;

            public Rect Intersection(Rect other) => new Rect(Math.Max(Left, other.Left), Math.Max(Top, other.Top), Math.Min(Right, other.Right), Math.Min(Bottom, other.Bottom));
        }
    }
}
