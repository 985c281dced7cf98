using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using MIDALIA.Core.Models.Areas;
using Xamarin.Forms;

namespace MIDALIA.Core.Controls
{
    /// <summary>
    /// The work-area dropdown of a page: the user's areas and the one the page shows.
    /// </summary>
    public class WorkAreaFilterControl : INotifyPropertyChanged
    {
        private List<BasicWorkAreaModel> dropdownItems;
        private BasicWorkAreaModel selectedWorkArea;

        public event PropertyChangedEventHandler PropertyChanged;

        public List<BasicWorkAreaModel> DropdownItems { get => dropdownItems; set { dropdownItems = value; OnPropertyChanged(); } }

        public BasicWorkAreaModel SelectedWorkArea { get => selectedWorkArea; set { selectedWorkArea = value; OnPropertyChanged(); } }

        /// <summary>
        /// Where the dropdown shows: under the header, from the title on.
        /// </summary>
        public Rectangle Rect => new Rectangle(120, 0.1, 0.4, 0.5);

        private void OnPropertyChanged([CallerMemberName] string name = null) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
    }
}
