// Stand-in for the enums, event arguments and layouts of Syncfusion's SfListView
// (Syncfusion.SfListView.XForms), with only the members this app uses.
using System;
using Xamarin.Forms;

namespace Syncfusion.ListView.XForms
{
    public enum Orientation
    {
        Vertical,
        Horizontal
    }

    public enum SelectionMode
    {
        None,
        Single,
        Multiple
    }

    public enum AutoFitMode
    {
        None,
        Height,
        DynamicHeight
    }

    public enum ListViewCachingStrategy
    {
        RecycleTemplate,
        CreateNewTemplate
    }

    public enum LoadMoreOption
    {
        None,
        AutoOnScroll
    }

    public enum LoadMorePosition
    {
        Bottom
    }

    public enum ItemTemplateContextType
    {
        Item
    }

    public enum ItemType
    {
        Record,
        Header,
        Footer
    }

    public class ItemTappedEventArgs : EventArgs
    {
        internal ItemTappedEventArgs(object itemData)
        {
            ItemData = itemData;
        }

        public object ItemData { get; }
    }

    /// <summary>
    /// Asks for the size of one row (its height, or its width in a horizontal list); a handler
    /// that sets Handled gives its ItemSize.
    /// </summary>
    public class QueryItemSizeEventArgs : EventArgs
    {
        internal QueryItemSizeEventArgs(object itemData, ItemType itemType, double itemSize)
        {
            ItemData = itemData;
            ItemType = itemType;
            ItemSize = itemSize;
        }

        public object ItemData { get; }

        public ItemType ItemType { get; }

        public double ItemSize { get; set; }

        public bool Handled { get; set; }
    }

    public abstract class LayoutBase : BindableObject
    {
    }

    /// <summary>
    /// Lays the items out in SpanCount columns.
    /// </summary>
    public class GridLayout : LayoutBase
    {
        public static readonly BindableProperty SpanCountProperty =
            BindableProperty.Create(nameof(SpanCount), typeof(int), typeof(GridLayout), 1);

        public int SpanCount
        {
            get => (int)GetValue(SpanCountProperty);
            set => SetValue(SpanCountProperty, value);
        }
    }

    /// <summary>
    /// Lays the items out one after the other.
    /// </summary>
    public class LinearLayout : LayoutBase
    {
    }

    /// <summary>
    /// Lays the items out in one line along Orientation.
    /// </summary>
    public class ListViewLayout : BindableObject
    {
        public static readonly BindableProperty OrientationProperty =
            BindableProperty.Create(nameof(Orientation), typeof(Orientation), typeof(ListViewLayout), Orientation.Vertical);

        public Orientation Orientation
        {
            get => (Orientation)GetValue(OrientationProperty);
            set => SetValue(OrientationProperty, value);
        }
    }
}

namespace Syncfusion.SfListView.XForms
{
    /// <summary>
    /// Placeholder: the app only imports this namespace.
    /// </summary>
    public static class SfListViewPlaceholder
    {
    }
}
