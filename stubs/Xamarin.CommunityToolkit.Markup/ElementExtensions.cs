// Stand-in for Xamarin.CommunityToolkit.Markup: the fluent helpers this app calls, each returning the object it was given.
using Xamarin.Forms;

namespace Xamarin.CommunityToolkit.Markup
{
    public static class ElementExtensions
    {
        public static T Row<T>(this T bindable, int row) where T : BindableObject
        {
            Grid.SetRow(bindable, row);
            return bindable;
        }

        public static T RowSpan<T>(this T bindable, int span) where T : BindableObject
        {
            Grid.SetRowSpan(bindable, span);
            return bindable;
        }

        public static T Column<T>(this T bindable, int column) where T : BindableObject
        {
            Grid.SetColumn(bindable, column);
            return bindable;
        }

        public static T ColumnSpan<T>(this T bindable, int span) where T : BindableObject
        {
            Grid.SetColumnSpan(bindable, span);
            return bindable;
        }

        public static T Bind<T>(this T bindable, BindableProperty property, string path) where T : BindableObject
        {
            bindable.SetBinding(property, path);
            return bindable;
        }
    }
}
