using System.ComponentModel;

namespace MIDALIA.Core.Models
{
    /// <summary>
    /// One status of a filter: its value, the key of its app colour resource and how many items
    /// have it.
    /// </summary>
    public class StatusModel<T> : INotifyPropertyChanged
    {
        private int count;

        public T Status { get; set; }

        public string Color { get; set; }

        public int Count
        {
            get => count;
            set { count = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Count))); }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
