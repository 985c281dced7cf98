using System.Windows.Input;
using Autofac;
using MIDALIA.Core.ApiHandlers;
using MIDALIA.Core.Interfaces;
using MIDALIA.Forms.Views;
using Xamarin.Forms;

namespace MIDALIA.Forms.ViewModels.Tasks.Edit
{
    /// <summary>
    /// The view model of the task editor; OwnerPage is the page it edits for, which opens the
    /// recurrence and instructions pages on this same view model.
    /// </summary>
    public class EditTaskViewModel : MIDALIA.Core.ViewModels.Tasks.Editing.EditTaskViewModel
    {
        public EditTaskViewModel(Page ownerPage) : base(MIDALIA.Core.App.Container.Resolve<INavigationService>(), MIDALIA.Core.App.Container.Resolve<ApiClient>())
        {
            OwnerPage = ownerPage;
            RecurrencyCommand = new Command(async () => await OwnerPage.Navigation.PushAsync(new EditTaskRecurrencePage { BindingContext = this }));
            InstructionsCommand = new Command(async () => await OwnerPage.Navigation.PushAsync(new EditTaskInstructionsPage { BindingContext = this }));
        }

        public Page OwnerPage { get; }

        public ICommand RecurrencyCommand { get; }

        public ICommand InstructionsCommand { get; }
    }
}
