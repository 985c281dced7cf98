/*
 * Pages through a list of task templates and keeps the shown one in CurrentIndex, from which
 * SelectedTask and the pager text follow. Init takes a tuple of the list and the starting template
 * and sets the index from that template's position. SelectedTask's setter goes through
 * CurrentIndex, so null or a template not in the list leaves the position as it was.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using MIDALIA.Core.Interfaces;
using MIDALIA.Core.Models.Tasks;
using MIDALIA.Core.ViewModels.Base;
using MIDALIA.Core.ViewModels.Shared;
using MIDALIA.Core.ViewModels.Steps;
using Xamarin.Forms;

namespace MIDALIA.Core.ViewModels.AllTasks
{
    /// <summary>
    /// Swipes through the task templates it was opened with, from the one tapped; the pager tells
    /// which one shows. Init takes (templates, template).
    /// </summary>
    public class AllTasksSlideViewModel : BaseViewModel
    {
        private List<TaskTemplateModel> allTasks = new List<TaskTemplateModel>();
        private TaskTemplateModel selectedTask;
        private int currentIndex;

        public AllTasksSlideViewModel(INavigationService navigationService) : base(navigationService)
        {
            // The view's selection change raises Pager again so the counter follows the swipe.
            SelectionChangedCommand = new Command(() => OnPropertyChanged(nameof(Pager)));
            // The detail page gets the whole list plus the tapped item, or SelectedTask when the
            // argument is not an IDetailItem.
            DetailCommand = new Command<object>(async item =>
                await NavigationService.NavigateToAsync<ItemsDetailViewModel>((AllTasks.Cast<IDetailItem>(), item as IDetailItem ?? SelectedTask)));
            AttachmentsCommand = new Command(async () => await NavigationService.NavigateToAsync<StepsViewModel>(SelectedTask));
        }

        public List<TaskTemplateModel> AllTasks { get => allTasks; private set => SetProperty(ref allTasks, value); }

        public TaskTemplateModel SelectedTask
        {
            get => selectedTask;
            set
            {
                // IndexOf gives -1 for a template not in the list, and CurrentIndex rejects it.
                if (value != null)
                    CurrentIndex = AllTasks.IndexOf(value);
            }
        }

        /// <summary>
        /// The index of the template shown; the swipe, the card taken and the pager follow it.
        /// </summary>
        public int CurrentIndex
        {
            get => currentIndex;
            set
            {
                // Out-of-range values are ignored, including -1 from IndexOf and any index into an
                // empty list.
                if (value < 0 || value >= AllTasks.Count)
                    return;
                currentIndex = value;
                // Writes the field rather than SelectedTask, whose setter would call back into
                // CurrentIndex.
                selectedTask = AllTasks[value];
                OnPropertyChanged();
                OnPropertyChanged(nameof(SelectedTask));
                OnPropertyChanged(nameof(Pager));
            }
        }

        /// <summary>
        /// One-based: index 2 of 5 templates shows "3/5".
        /// </summary>
        public string Pager => $"{CurrentIndex + 1}/{AllTasks.Count}";

        public ICommand SelectionChangedCommand { get; }

        public ICommand DetailCommand { get; }

        public ICommand AttachmentsCommand { get; }

        public override Task Init(object parameter = null)
        {
            // The parameter must be exactly a (List<TaskTemplateModel>, TaskTemplateModel) tuple,
            // as AllTasksViewModel passes it.
            var (tasks, task) = ((List<TaskTemplateModel>, TaskTemplateModel))parameter;
            AllTasks = tasks;
            // If the template is not in the list, the index stays where it was (0 on a new
            // instance).
            CurrentIndex = tasks.IndexOf(task);
            return base.Init(parameter);
        }
    }
}
