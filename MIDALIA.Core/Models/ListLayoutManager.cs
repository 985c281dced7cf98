using System.ComponentModel;
using System.Windows.Input;
using MIDALIA.Core.Classes;
using MIDALIA.Core.Enumerations;
using Xamarin.Forms;

namespace MIDALIA.Core.Models
{
    /// <summary>
    /// The layout of a list that switches between tiles and rows: the one shown (kept in
    /// Settings.ListViewLayout) and its item size, spacing and columns.
    /// </summary>
    public class ListLayoutManager : INotifyPropertyChanged
    {
        private static readonly ListLayoutSize Grid = new ListLayoutSize { ItemSize = 250, ItemSpacing = new Thickness(10), SpanCount = 3 };
        private static readonly ListLayoutSize Linear = new ListLayoutSize { ItemSize = 160, ItemSpacing = new Thickness(0, 0, 0, 10), SpanCount = 1 };

        public ListLayoutManager()
        {
            ListViewLayoutCommand = new Command<ListViewLayout>(layout =>
            {
                Settings.ListViewLayout = layout == ListViewLayout.Grid ? ListViewLayout.Linear : ListViewLayout.Grid;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(ListLayout)));
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(CurrentLayout)));
            });
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Switches from the layout it is given to the other one.
        /// </summary>
        public ICommand ListViewLayoutCommand { get; }

        public ListViewLayout ListLayout => Settings.ListViewLayout;

        public ListLayoutSize CurrentLayout => ListLayout == ListViewLayout.Grid ? Grid : Linear;

        public class ListLayoutSize
        {
            public double ItemSize { get; set; }

            public Thickness ItemSpacing { get; set; }

            public int SpanCount { get; set; }
        }
    }
}
