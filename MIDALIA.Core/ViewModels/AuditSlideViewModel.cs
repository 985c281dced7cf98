using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using MIDALIA.Core.Interfaces;
using MIDALIA.Core.Models.Checklists;
using MIDALIA.Core.Models.Tasks;
using MIDALIA.Core.ViewModels.Audits;
using MIDALIA.Core.ViewModels.Base;
using MIDALIA.Core.ViewModels.Shared;
using Xamarin.Forms;

namespace MIDALIA.Core.ViewModels
{
    /// <summary>
    /// The items of an audit as cards to swipe through, from the one tapped, with the audit's
    /// sign button after them; a card's tap shows the item's detail.
    /// </summary>
    public class AuditSlideViewModel : BaseViewModel
    {
        private AuditTaskTemplatesViewModel audit;
        private BasicTaskTemplateModel selectedItem;

        public AuditSlideViewModel(INavigationService navigationService) : base(navigationService)
        {
            DetailCommand = new Command<BasicTaskTemplateModel>(async item =>
                await NavigationService.NavigateToAsync<ItemsDetailViewModel>((Items.Cast<IDetailItem>(), (IDetailItem)item)));
        }

        public List<BasicTaskTemplateModel> Items { get; private set; }

        public BasicTaskTemplateModel SelectedItem { get => selectedItem; set => SetProperty(ref selectedItem, value); }

        public DeviceFormat DeviceFormat { get; } = new DeviceFormat();

        public OpenFieldsModel OpenFields => audit?.OpenFields;

        public bool IsSignatureRequired => audit?.IsSignatureRequired == true;

        public ICommand SignCommand => audit?.SignCommand;

        public ICommand DetailCommand { get; }

        /// <param name="parameter">(the audit's view model, the item tapped)</param>
        public override Task Init(object parameter = null)
        {
            var (parent, tapped) = ((AuditTaskTemplatesViewModel, BasicTaskTemplateModel))parameter;
            audit = parent;
            Items = audit.TaskFilter.FilteredList.ToList();
            foreach (var name in new[] { nameof(Items), nameof(OpenFields), nameof(IsSignatureRequired), nameof(SignCommand) })
                OnPropertyChanged(name);
            SelectedItem = tapped;
            return base.Init(parameter);
        }
    }

    /// <summary>
    /// The widths of a card: the card, the whole card with its properties, and the properties.
    /// </summary>
    public class DeviceFormat
    {
        public double ItemWidth => 600;

        public double FullWidth => 700;

        public double PropertyWidth => 100;
    }
}
