/*
 * Tests that a Syncfusion Forms tree view, rendered on Android inside a sized window, shows,
 * expands, selects and scrolls its rows as the user taps, long-presses and scrolls. Each test
 * builds a tree over a small Item hierarchy with Tree, renders it with Show, acts through TapText,
 * TapExpander or the window, and compares the window's text lines from Rows. In those lines each
 * level adds three spaces, a leaf gets three spaces in place of the marker, and the marker reads
 * <E703> before an expand and <E705> after.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using AndroidHost;
using Syncfusion.XForms.Android.EffectsView;
using Syncfusion.XForms.Android.TreeView;
using Syncfusion.XForms.TreeView;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;
using Application = Android.App.Application;
using SelectionMode = Syncfusion.XForms.TreeView.SelectionMode;

namespace MIDALIA.Tests
{
    /// <summary>
    /// The Android tree view (002) as an app shows it: a Forms SfTreeView drawn by its TreeViewRenderer
    /// in the Android stand-in's window, driven by taps on what the window shows.
    /// </summary>
    public class TreeViewTests
    {
        [Fact]
        public void TappingAnExpanderShowsTheChildrenIndentedByLevelAndTappingItAgainHidesThem()
        {
            var tree = Tree(Food());
            var tapped = new List<string>();
            // Records the name of each tapped item, so the test can check that both expander taps
            // reach ItemTapped on Fruits.
            tree.ItemTapped += (sender, e) => tapped.Add(((Item)e.Node.Content).Name);
            var window = Show(tree);

            TapExpander(window, "Fruits");
            // Expanding shows only Fruits' direct children, so Lemon under the still-collapsed
            // Citrus stays hidden.
            Assert.Equal(new[] { "<E705> [Fruits]", "      Apple", "      Banana", "   <E703> Citrus", "<E703> Vegetables" }, Rows(window));

            TapExpander(window, "Fruits");
            Assert.Equal(new[] { "<E703> [Fruits]", "<E703> Vegetables" }, Rows(window));
            // The list holds exactly two entries because each of the two expander taps raised
            // ItemTapped once.
            Assert.Equal(new[] { "Fruits", "Fruits" }, tapped);
        }

        /// <summary>
        /// Tapping the Fruits expander takes part in the selection, so Fruits is listed under
        /// Multiple. Single keeps Banana through the second tap on it, SingleDeselect clears Banana
        /// on that tap, and None selects nothing.
        /// </summary>
        [Theory]
        [InlineData(SelectionMode.Single, "Banana")]
        [InlineData(SelectionMode.SingleDeselect, "")]
        [InlineData(SelectionMode.Multiple, "Fruits,Apple")]
        [InlineData(SelectionMode.None, "")]
        public void TapsOnApplesThenBananaTwiceSelectAsTheModeSays(SelectionMode mode, string selected)
        {
            var tree = Tree(Food());
            tree.SelectionMode = mode;
            var window = Show(tree);
            TapExpander(window, "Fruits");

            TapText(window, "Apple");
            TapText(window, "Banana");
            TapText(window, "Banana");

            Assert.Equal(selected, string.Join(",", tree.SelectedItems.Cast<Item>().Select(item => item.Name)));
            // SelectedItem is the first selected name, which is Fruits under Multiple, or the
            // empty string when nothing is selected.
            Assert.Equal(selected.Split(',')[0], (tree.SelectedItem as Item)?.Name ?? "");
            // The highlighted rows must match the selected items, in the same order.
            Assert.Equal(selected, string.Join(",", window.Shows().Where(shown => shown.Highlighted).Select(shown => shown.Text)));
        }

        [Fact]
        public void ATapInExtendedModeSelectsOnlyTheTappedRow()
        {
            var items = Food();
            var tree = Tree(items);
            tree.SelectionMode = SelectionMode.Extended;
            tree.Visual = VisualMarker.Material;
            var window = Show(tree);
            TapExpander(window, "Fruits");
            // Adding to SelectedItems from code adds to the selection rather than replacing it.
            // The next frame shows Vegetables bracketed alongside Fruits.
            tree.SelectedItems.Add(items[1]);
            window.Frame();
            Assert.Equal(new[] { "<E705> [Fruits]", "      Apple", "      Banana", "   <E703> Citrus", "<E703> [Vegetables]" }, Rows(window));

            // In Extended mode a plain tap replaces the whole selection with the tapped row.
            TapText(window, "Apple");

            Assert.Equal(new[] { "<E705> Fruits", "      [Apple]", "      Banana", "   <E703> Citrus", "<E703> Vegetables" }, Rows(window));
            Assert.Same(items[0].Items[0], Assert.Single(tree.SelectedItems));
            // Under the Material visual with the default selection background, the tapped row's
            // effects view ripples black.
            Assert.Equal(Android.Graphics.Color.Black, Ripple(window, "Apple"));

            // After this dark selection background, the tapped row ripples white rather than
            // black.
            tree.SelectionBackgroundColor = Color.FromHex("#1A237E");
            tree.SelectedItems.Add(items[1]);
            TapText(window, "Vegetables");

            Assert.Same(items[1], Assert.Single(tree.SelectedItems));
            Assert.Equal(Android.Graphics.Color.White, Ripple(window, "Vegetables"));

            // SelectAll on the native control keeps the existing selection first, then adds the
            // visible rows in display order. Lemon and Carrot sit under collapsed nodes and are
            // not added.
            window.Views().OfType<TreeViewRenderer>().Single().Control.SelectAll();

            Assert.Equal(new[] { "Vegetables", "Fruits", "Apple", "Banana", "Citrus" }, tree.SelectedItems.Cast<Item>().Select(item => item.Name));
            // CurrentItem ends on Citrus, the last item SelectAll added.
            Assert.Same(items[0].Items[2], tree.CurrentItem);
        }

        [Fact]
        public void WithHoldingAsTheGestureALongPressSelectsTheWholeRowAndATapDoesNot()
        {
            var tree = Tree(Food());
            tree.SelectionGesture = TouchGesture.Holding;
            tree.FullRowSelect = true;
            var window = Show(tree);

            // With Holding as the gesture, a tap on Fruits' text neither selects nor expands it.
            TapText(window, "Fruits");
            var vegetables = window.Shows().First(shown => shown.Text == "Vegetables").Bounds;
            window.LongPress(vegetables.CenterX, vegetables.CenterY);

            // FullRowSelect brackets the marker as well as the text of the long-pressed row.
            Assert.Equal(new[] { "<E703> Fruits", "[<E703>] [Vegetables]" }, Rows(window));
            Assert.Same(tree.SelectedItem, Assert.Single(tree.SelectedItems));
        }

        [Fact]
        public void ScrollingShowsTheRowsFurtherDown()
        {
            // Twelve leaf rows in a 200-high window. Leaves have no marker, only the three-space
            // indent.
            var window = Show(Tree(Enumerable.Range(0, 12).Select(i => new Item($"Area {i}")).ToList()), 200);

            window.Scroll(180);

            // After a scroll of 180, Area 4 through Area 9 are the rows shown. That fits rows 40
            // high: 180/40 = 4.5 cuts into Area 4, and (180+200)/40 = 9.5 ends in Area 9.
            Assert.Equal(new[] { "   Area 4", "   Area 5", "   Area 6", "   Area 7", "   Area 8", "   Area 9" }, Rows(window));
        }

        [Fact]
        public void AtDensityTwoTheRowsAreMeasuredAtTheTreeViewsWidth()
        {
            var window = Show(Tree(Food()), density: 2);

            Assert.Equal(new[] { "<E703> Fruits", "<E703> Vegetables" }, Rows(window));
            // Each visible native row measures 360, the width the window was given, not scaled by
            // the density of 2.
            Assert.All(window.Views().OfType<Syncfusion.Android.TreeView.TreeViewItem>().Where(row => row.Visibility == Android.Views.ViewStates.Visible), row => Assert.Equal(360, row.MeasuredWidth));
        }

        [Fact]
        public void BringingAHiddenRowIntoViewExpandsItsParentAndScrollsToIt()
        {
            var items = Enumerable.Range(0, 12).Select(i => new Item($"Area {i}", new Item($"Task {i}"))).ToList();
            var tree = Tree(items);
            var window = Show(tree, 200);

            // Task 9 is under the collapsed Area 9. With canExpand true, Area 9 is expanded and
            // the list scrolls until Task 9 is on screen.
            tree.BringIntoView(items[9].Items[0], canExpand: true);
            window.Frame();

            Assert.Equal(new[] { "<E703> Area 7", "<E703> Area 8", "<E705> Area 9", "      Task 9", "<E703> Area 10" }, Rows(window));
        }

        [Fact]
        public void ANewItemTemplateIsBoundToTheNodeOfEachRowOrWithItemAsContextTypeToItsItem()
        {
            var tree = Tree(Food());
            var window = Show(tree);
            TapExpander(window, "Fruits");

            // By default the template's binding context is the tree node, so Content.Name reaches
            // the item and Level gives the node's depth.
            tree.ItemTemplate = new DataTemplate(() =>
            {
                var name = new Label();
                name.SetBinding(Label.TextProperty, "Content.Name");
                var level = new Label();
                level.SetBinding(Label.TextProperty, new Binding("Level", stringFormat: "level {0}"));
                return new ViewCell { View = new StackLayout { Children = { name, level } } };
            });
            // A frame is needed so the rows are rebuilt with the new template before they are
            // read.
            window.Frame();

            Assert.Equal(new[] { "<E705> [Fruits level 0]", "      Apple level 1", "      Banana level 1", "   <E703> Citrus level 1", "<E703> Vegetables level 0" }, Rows(window));

            // With Item as the context type, the template binds straight to the item, so the path
            // is Name rather than Content.Name.
            tree.ItemTemplateContextType = ItemTemplateContextType.Item;
            tree.ItemTemplate = new DataTemplate(() =>
            {
                var name = new Label();
                name.SetBinding(Label.TextProperty, "Name");
                return new ViewCell { View = name };
            });
            window.Frame();

            Assert.Equal(new[] { "<E705> [Fruits]", "      Apple", "      Banana", "   <E703> Citrus", "<E703> Vegetables" }, Rows(window));
        }

        [Fact]
        public void ANewItemsSourceAndItsChangesShowInTheRows()
        {
            var tree = Tree(Food());
            var window = Show(tree);
            var tools = new ObservableCollection<Item> { new Item("Hammers", new Item("Claw hammer")), new Item("Saws") };

            // Replacing ItemsSource drops every Food row. The new root items start collapsed.
            tree.ItemsSource = tools;
            window.Frame();
            Assert.Equal(new[] { "<E703> Hammers", "   Saws" }, Rows(window));

            // Inserting into the ObservableCollection adds a row at the same position without
            // setting ItemsSource again.
            tools.Insert(1, new Item("Drills"));
            window.Frame();
            Assert.Equal(new[] { "<E703> Hammers", "   Drills", "   Saws" }, Rows(window));
        }

        /// <summary>
        /// Two roots, with Lemon and Carrot one level deeper than any test expands, so they stay
        /// hidden unless an expand reaches them.
        /// </summary>
        private static List<Item> Food() => new List<Item>
        {
            new Item("Fruits", new Item("Apple"), new Item("Banana"), new Item("Citrus", new Item("Lemon"))),
            new Item("Vegetables", new Item("Carrot")),
        };

        /// <summary>
        /// A tree over the items, each row showing its item's name, as 001's report tree does.
        /// </summary>
        private static SfTreeView Tree(IEnumerable<Item> items) => new SfTreeView
        {
            ChildPropertyName = nameof(Item.Items),
            ItemsSource = items,
            ItemTemplate = new DataTemplate(() =>
            {
                var label = new Label();
                // The binding context is the node, so the name is read through its Content.
                label.SetBinding(Label.TextProperty, "Content.Name");
                return new ViewCell { View = label };
            }),
        };

        /// <summary>
        /// Height and density are passed on to the window, whose width is always 360. Forms is
        /// initialised before each renderer is created, since every test calls Show.
        /// </summary>
        private static Window Show(SfTreeView tree, int height = 320, float density = 1)
        {
            Xamarin.Forms.Forms.Init(Application.Context);
            var window = new Window(360, height, density);
            // The renderer built for the tree is itself the Android view placed into the window.
            window.SetContent((Android.Views.View)Platform.CreateRendererWithContext(tree, Application.Context));
            return window;
        }

        /// <summary>
        /// The ripple colour of the effects view laid over the row of the text.
        /// </summary>
        private static Android.Graphics.Color Ripple(Window window, string text)
        {
            // Matches the effects view to the row by comparing its on-screen top with the top of
            // the row's text. The Single call fails if no effects view, or more than one, shares
            // that top.
            var row = window.Shows().First(s => s.Text == text).Bounds;
            return window.Views().OfType<SfEffectsViewRenderer>().Single(effects =>
            {
                var at = new int[2];
                effects.GetLocationOnScreen(at);
                return at[1] == row.Top;
            }).RippleColor;
        }

        /// <summary>
        /// Each line of the window's description is one row on screen.
        /// </summary>
        private static string[] Rows(Window window) => window.Describe().Split(Environment.NewLine);

        private static void TapText(Window window, string text)
        {
            // Taps the centre of the first shown element whose text matches exactly.
            var shown = window.Shows().First(s => s.Text == text);
            window.Tap(shown.Bounds.CenterX, shown.Bounds.CenterY);
        }

        /// <summary>
        /// Taps what the row of the text shows left of it.
        /// </summary>
        private static void TapExpander(Window window, string text)
        {
            var row = window.Shows().First(s => s.Text == text).Bounds;
            // The expander is taken to be the first element on the same top as the text and
            // further left.
            var expander = window.Shows().First(s => s.Bounds.Top == row.Top && s.Bounds.Left < row.Left).Bounds;
            window.Tap(expander.CenterX, expander.CenterY);
        }

        private class Item
        {
            public Item(string name, params Item[] items)
            {
                Name = name;
                // The params array is copied into a list, so a leaf gets an empty Items list
                // rather than null.
                Items = items.ToList();
            }

            public string Name { get; }

            public List<Item> Items { get; }
        }
    }
}
