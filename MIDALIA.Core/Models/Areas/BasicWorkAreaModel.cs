using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace MIDALIA.Core.Models.Areas
{
    /// <summary>
    /// A work area as the area grid shows it; IsSelected marks the one picked.
    /// </summary>
    public class BasicWorkAreaModel : INotifyPropertyChanged
    {
        private bool isSelected;

        public int Id { get; set; }

        public string Name { get; set; }

        public string Picture { get; set; }

        public bool IsSelected
        {
            get => isSelected;
            set { isSelected = value; OnPropertyChanged(); }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged([CallerMemberName] string name = null) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
    }
}
