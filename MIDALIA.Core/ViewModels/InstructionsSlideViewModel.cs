/*
 * Shows the items that the filter from the items page lets through, one card at a time, starting
 * at the tapped item. It shares that filter instance, so the cards, the pager count and the detail
 * view all use the same filtered list. SelectedIndex drives the pager text.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using MIDALIA.Api.Models.Enumerations;
using MIDALIA.Core.Controls;
using MIDALIA.Core.Interfaces;
using MIDALIA.Core.Models.Instructions;
using MIDALIA.Core.ViewModels.Base;
using MIDALIA.Core.ViewModels.Shared;
using Xamarin.Forms;

namespace MIDALIA.Core.ViewModels
{
    /// <summary>
    /// The items the instruction's filter shows, one card at a time, with the pager ("2/3"); a
    /// card opens its detail, and the attachment button its PDF or link. Init takes (the filter,
    /// the item to start at).
    /// </summary>
    public class InstructionsSlideViewModel : BaseViewModel
    {
        private FilterControl<TaskStatusEnum, InstructionItem> instructionsFilter;
        private InstructionItem selectedInstruction;
        private int selectedIndex;

        public InstructionsSlideViewModel(INavigationService navigationService) : base(navigationService)
        {
            // The detail view gets the whole filtered list plus the tapped item, so it can move
            // between the same items the cards show.
            DetailCommand = new Command<InstructionItem>(async item => await NavigationService.NavigateToAsync<ItemsDetailViewModel>((InstructionsFilter.FilteredList, item)));
            // Opens the item's Attachment as a URI in the device's handler; the string must be an
            // absolute URI, or the Uri constructor throws.
            AttachmentsCommand = new Command(() => Device.OpenUri(new Uri(SelectedInstruction.Attachment)));
        }

        public FilterControl<TaskStatusEnum, InstructionItem> InstructionsFilter { get => instructionsFilter; set => SetProperty(ref instructionsFilter, value); }

        public InstructionItem SelectedInstruction { get => selectedInstruction; set => SetProperty(ref selectedInstruction, value); }

        public int SelectedIndex
        {
            get => selectedIndex;
            set
            {
                SetProperty(ref selectedIndex, value);
                // Pager is computed from SelectedIndex, so it is raised with it.
                OnPropertyChanged(nameof(Pager));
            }
        }

        /// <summary>
        /// One-based position over the filter's ItemsCount: index 1 of 3 items reads "2/3".
        /// </summary>
        public string Pager => $"{SelectedIndex + 1}/{InstructionsFilter?.ItemsCount}";

        public ICommand DetailCommand { get; }

        public ICommand AttachmentsCommand { get; }

        public override Task Init(object parameter = null)
        {
            // The parameter must be the (filter, item) tuple sent by the items page; anything else
            // fails this cast.
            var (filter, item) = ((FilterControl<TaskStatusEnum, InstructionItem>, InstructionItem))parameter;
            InstructionsFilter = filter;
            // The position of the item in the filtered list. An item missing from it gives -1 and
            // a pager of "0/n".
            SelectedIndex = filter.FilteredList.ToList().IndexOf(item);
            SelectedInstruction = item;
            return base.Init(parameter);
        }
    }
}
