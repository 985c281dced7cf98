using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using MIDALIA.Core.Interfaces;
using MIDALIA.Core.ViewModels.Base;
using Xamarin.Forms;

namespace MIDALIA.Core.ViewModels.Shared
{
    /// <summary>
    /// The full-screen detail of an item (picture, video or PDF, with its texts); a swipe to the
    /// left shows the next item of the list it was opened from, to the right the previous one.
    /// Init takes the item, or (items, item).
    /// </summary>
    public class ItemsDetailViewModel : BaseViewModel
    {
        private List<IDetailItem> items = new List<IDetailItem>();
        private IDetailItem selectedItem;

        public ItemsDetailViewModel(INavigationService navigationService) : base(navigationService)
        {
            SwipedLeft = new Command(() => Move(1));
            SwipedRight = new Command(() => Move(-1));
        }

        public IDetailItem SelectedItem
        {
            get => selectedItem;
            set
            {
                SetProperty(ref selectedItem, value);
                OnPropertyChanged(nameof(CommentString));
                OnPropertyChanged(nameof(HasComment));
            }
        }

        public string CommentString => SelectedItem?.CommentString;

        public bool HasComment => !string.IsNullOrEmpty(CommentString);

        public bool IsSwipeGestureVisible => items.Count > 1;

        public ICommand SwipedLeft { get; }

        public ICommand SwipedRight { get; }

        public override Task Init(object parameter = null)
        {
            if (parameter is (IEnumerable<IDetailItem> list, IDetailItem item))
            {
                items = list.ToList();
                SelectedItem = item;
            }
            else
            {
                items = new List<IDetailItem> { (IDetailItem)parameter };
                SelectedItem = items[0];
            }
            OnPropertyChanged(nameof(IsSwipeGestureVisible));
            return base.Init(parameter);
        }

        private void Move(int step)
        {
            var index = items.IndexOf(SelectedItem) + step;
            if (index >= 0 && index < items.Count)
                SelectedItem = items[index];
        }
    }
}
