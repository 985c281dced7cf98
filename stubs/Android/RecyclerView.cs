// Stand-in for AndroidX.RecyclerView: the adapter and view-holder base classes 002 builds on (it uses
// no RecyclerView widget).
using Android.Views;

namespace AndroidX.RecyclerView.Widget
{
    public static class RecyclerView
    {
        public abstract class Adapter : Java.Lang.Object
        {
            public abstract int ItemCount { get; }

            public abstract ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType);

            public abstract void OnBindViewHolder(ViewHolder holder, int position);
        }

        public abstract class ViewHolder : Java.Lang.Object
        {
            protected ViewHolder(View itemView) => ItemView = itemView;

            /// <summary>
            /// Settable: 002 puts the row's node view in place of the view the holder was made with.
            /// </summary>
            public View ItemView { get; set; }
        }
    }
}
