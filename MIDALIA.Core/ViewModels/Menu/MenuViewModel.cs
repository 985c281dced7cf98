/*
 * Gathers the phone menu's four tab view models, which it receives through the constructor and
 * exposes as get-only properties for binding. It also exposes the tab to start on, taken from
 * Settings, and a command that navigates to Home.
 */
using System.Windows.Input;
using MIDALIA.Core.Classes;
using MIDALIA.Core.Interfaces;
using MIDALIA.Core.ViewModels.Base;
using Xamarin.Forms;

namespace MIDALIA.Core.ViewModels.Menu
{
    /// <summary>
    /// The phone's menu: the view models of its tabs, the tab to open on, and Home.
    /// </summary>
    public class MenuViewModel : BaseViewModel
    {
        public MenuViewModel(INavigationService navigationService, ChecklistTemplatesViewModel checklistTemplatesViewModel, TaskViewModel tasksViewModel,
            AuditViewModel auditsViewModel, ActionViewModel actionsViewModel) : base(navigationService)
        {
            ChecklistTemplatesViewModel = checklistTemplatesViewModel;
            TasksViewModel = tasksViewModel;
            AuditsViewModel = auditsViewModel;
            ActionsViewModel = actionsViewModel;
            NavigateToHomeCommand = new Command(async () => await NavigationService.NavigateToAsync<HomeViewModel>());
        }

        /// <summary>
        /// Reads Settings on every get and raises no change notification, so a later change shows
        /// only when the binding reads it again.
        /// </summary>
        public int TabIndex => Settings.TabIndex;

        public ChecklistTemplatesViewModel ChecklistTemplatesViewModel { get; }

        public TaskViewModel TasksViewModel { get; }

        public AuditViewModel AuditsViewModel { get; }

        public ActionViewModel ActionsViewModel { get; }

        public ICommand NavigateToHomeCommand { get; }
    }
}
