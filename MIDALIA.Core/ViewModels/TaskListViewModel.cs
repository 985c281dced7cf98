/*
 * Lists a work area's tasks for one period and lets the user filter, search, open and mark them.
 * Init maps its parameter to a period key and a title, then RefreshAsync loads the tasks, gives
 * them to TaskFilter, and rebuilds the template dropdown while keeping the previous choice when it
 * still exists. Status changes are picked up by handing the same tasks list to the filter again,
 * both in OnStatusChanged and whenever the page reappears. Skip all marks each filtered task still
 * to do as skipped, with the reason entered in the popup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using MIDALIA.Api.Models.Enumerations;
using MIDALIA.Api.Models.Tasks;
using MIDALIA.Core.ApiHandlers;
using MIDALIA.Core.Classes;
using MIDALIA.Core.Controls;
using MIDALIA.Core.Enumerations;
using MIDALIA.Core.Extensions;
using MIDALIA.Core.Interfaces;
using MIDALIA.Core.Models;
using MIDALIA.Core.Models.Actions;
using MIDALIA.Core.Models.Comments;
using MIDALIA.Core.Models.Tasks;
using MIDALIA.Core.ViewModels.Tasks;
using MIDALIA.Core.ViewModels.Tasks.CompletedTasks;
using MIDALIA.Core.ViewModels.Base;
using ItemTappedEventArgs = Syncfusion.ListView.XForms.ItemTappedEventArgs;
using Xamarin.Forms;

namespace MIDALIA.Core.ViewModels
{
    /// <summary>
    /// The area's tasks of a period: filtered by status, template and search, in rows or tiles;
    /// their statuses set one by one or all skipped at once.
    /// </summary>
    public class TaskListViewModel : BaseTaskViewModel
    {
        /// <summary>
        /// The period key that RefreshAsync sends to the server, set by Init from its parameter.
        /// </summary>
        private string period;
        /// <summary>
        /// OnStatusChanged hands this same list to TaskFilter again, so it must hold the objects
        /// whose status is changed.
        /// </summary>
        private List<BasicTaskModel> tasks = new List<BasicTaskModel>();
        private bool isSearchBarVisible;
        private bool isDropdownOpen;
        private bool isSkipAllTasksPopupOpen;
        private string reasonInput;
        /// <summary>
        /// The starting layout is the last one chosen, read from Settings.
        /// </summary>
        private ListViewLayout listViewLayout = Settings.ListViewLayout;

        public TaskListViewModel(INavigationService navigationService, ApiClient api) : base(navigationService, api)
        {
            // The filter takes a status selector, a search by name, the four status chips with
            // their colour resource keys, and a template match in which filter id 0 lets every
            // task through.
            TaskFilter = new FilterControl<TaskStatusEnum, BasicTaskModel>(t => t.FilterStatus, t => t.Name, new[]
            {
                new StatusModel<TaskStatusEnum> { Status = TaskStatusEnum.Ok, Color = "GreenColor" },
                new StatusModel<TaskStatusEnum> { Status = TaskStatusEnum.NotOk, Color = "RedColor" },
                new StatusModel<TaskStatusEnum> { Status = TaskStatusEnum.Skipped, Color = "SkippedColor" },
                new StatusModel<TaskStatusEnum> { Status = TaskStatusEnum.Todo, Color = "DarkGreyColor1" }
            }, (t, filter) => filter.Id == 0 || t.TemplateId == filter.Id);
            // Any filter change can alter FilteredList, so IsSkipAllAvailable is raised again on
            // every filter property change.
            TaskFilter.PropertyChanged += (s, e) => OnPropertyChanged(nameof(IsSkipAllAvailable));
            RefreshCommand = new Command(async () => await RefreshAsync());
            FilterCommand = new Command<TaskStatusEnum>(TaskFilter.FilterByStatus);
            SearchTextChangedCommand = new Command<string>(text => TaskFilter.SearchText = text);
            // Flips the layout passed in, not the current one: Linear gives Grid, and any other
            // value gives Linear. The view has to pass the current layout.
            ListViewLayoutCommand = new Command<ListViewLayout>(layout => ListViewLayout = layout == ListViewLayout.Linear ? ListViewLayout.Grid : ListViewLayout.Linear);
            ToggleDropdownCommand = new Command(() => IsDropdownOpen = !IsDropdownOpen);
            CloseSelectionCommand = new Command(() => IsDropdownOpen = false);
            // A tap on anything other than a FilterModel only closes the dropdown.
            DropdownTapCommand = new Command<object>(item =>
            {
                if (item is FilterModel filter)
                    TaskFilter.SelectedFilter = filter;
                IsDropdownOpen = false;
            });
            // Accepts either the list's tap event, from which it takes the tapped data, or the
            // item itself.
            DetailCommand = new Command<object>(async item => await OpenTaskAsync(item is ItemTappedEventArgs tapped ? tapped.ItemData : item));
            OpenSkipAllTasksPopupCommand = new Command(() => IsSkipAllTasksPopupOpen = true);
            CloseSkipAllTasksPopupCommand = new Command(() => IsSkipAllTasksPopupOpen = false);
            SubmitSkipAllTasksPopupCommand = new Command(async () => await SkipAllAsync());
        }

        public FilterControl<TaskStatusEnum, BasicTaskModel> TaskFilter { get; }

        public ICommand RefreshCommand { get; }

        public ICommand FilterCommand { get; }

        public ICommand SearchTextChangedCommand { get; }

        public ICommand ListViewLayoutCommand { get; }

        public ICommand ToggleDropdownCommand { get; }

        public ICommand CloseSelectionCommand { get; }

        public ICommand DropdownTapCommand { get; }

        public ICommand DetailCommand { get; }

        public ICommand OpenSkipAllTasksPopupCommand { get; }

        public ICommand CloseSkipAllTasksPopupCommand { get; }

        public ICommand SubmitSkipAllTasksPopupCommand { get; }

        public bool IsSearchBarVisible { get => isSearchBarVisible; set => SetProperty(ref isSearchBarVisible, value); }

        public bool IsDropdownOpen { get => isDropdownOpen; set => SetProperty(ref isDropdownOpen, value); }

        public bool IsSkipAllTasksPopupOpen { get => isSkipAllTasksPopupOpen; set => SetProperty(ref isSkipAllTasksPopupOpen, value); }

        /// <summary>
        /// The reason that skipping all tasks gives them.
        /// </summary>
        public string ReasonInput { get => reasonInput; set => SetProperty(ref reasonInput, value); }

        /// <summary>
        /// Always true.
        /// </summary>
        public bool IsMultiSkipAvailable => true;

        /// <summary>
        /// Skip all is enabled while a shown task is still to do.
        /// </summary>
        public bool IsSkipAllAvailable => TaskFilter.FilteredList.Any(t => t.FilterStatus == TaskStatusEnum.Todo);

        /// <summary>
        /// Rows or tiles; the choice is kept in Settings for the next list.
        /// </summary>
        public ListViewLayout ListViewLayout
        {
            get => listViewLayout;
            set
            {
                SetProperty(ref listViewLayout, value);
                // Every change is written to Settings, so the next list opens with the same
                // layout.
                Settings.ListViewLayout = value;
                // IsListVisible is derived from the layout and has to be raised with it.
                OnPropertyChanged(nameof(IsListVisible));
            }
        }

        public bool IsListVisible => ListViewLayout == ListViewLayout.Linear;

        /// <summary>
        /// Opens the tasks of a period: a TaskPeriod (shift, today, week, overdue) or an
        /// AggregationTimeInterval (the previous shift, yesterday, last week).
        /// </summary>
        public override async Task Init(object parameter = null)
        {
            (period, Title) = parameter switch
            {
                AggregationTimeInterval.Shift => ("previousshift", "RECURRENCE_PREVIOUS_SHIFT_TITLE".GetValueFromDictionary()),
                AggregationTimeInterval.Day => ("yesterday", "RECURRENCE_PREVIOUS_DAY_TITLE".GetValueFromDictionary()),
                AggregationTimeInterval.Week => ("previousweek", "RECURRENCE_PREVIOUS_WEEK_TITLE".GetValueFromDictionary()),
                TaskPeriod.Today => ("today", "CHOOSE_TASKS_TITLE_DAY".GetValueFromDictionary()),
                TaskPeriod.Week => ("week", "CHOOSE_TASKS_TITLE_WEEK".GetValueFromDictionary()),
                TaskPeriod.OverDue => ("overdue", "TASKS_SCREEN_SHIFT_OVERDUE_TEXT".GetValueFromDictionary()),
                _ => ("shift", "TASKS_SCREEN_SHIFT_FILTER_TEXT".GetValueFromDictionary())
            };
            // The tasks are loaded before base.Init runs.
            await RefreshAsync();
            await base.Init(parameter);
        }

        private async Task RefreshAsync()
        {
            await LoadFromServerAsync(async () =>
            {
                // ToModel builds CompletedTaskListItemViewModel objects, so every task here is
                // also one, which is what TaskInfoViewModel casts to.
                tasks = (await Api.GetTasksAsync(Settings.WorkAreaId, period)).Select(ToModel).ToList();
                TaskFilter.SetItems(tasks);
                // The selected template's id is saved before the dropdown is rebuilt, because the
                // rebuild creates new FilterModel objects.
                var selected = TaskFilter.SelectedFilter?.Id;
                // "All tasks" comes first with id 0, then one entry per template, named after the
                // first task of that template.
                TaskFilter.FilterCollection = new[] { new FilterModel { Id = 0, Name = "ALL_TASKS_BUTTON_TITLE".GetValueFromDictionary() } }
                    .Concat(tasks.GroupBy(t => t.TemplateId).Select(g => new FilterModel { Id = g.Key, Name = g.First().Name }))
                    .ToList();
                // If template 7 was selected and still has tasks, the new entry with id 7 is
                // chosen again; otherwise the existing SelectedFilter is kept.
                TaskFilter.SelectedFilter = TaskFilter.FilterCollection.FirstOrDefault(f => f.Id == selected) ?? TaskFilter.SelectedFilter;
            });
        }

        private async Task OpenTaskAsync(object item)
        {
            if (!(item is BasicTaskModel task))
                return;
            // A tablet opens the tapped task alone. A phone opens the slide with a copy of the
            // filtered list taken now, so later filtering does not change it.
            if (Device.Idiom == TargetIdiom.Tablet)
                await NavigationService.NavigateToAsync<TaskInfoViewModel>(task);
            else
                await NavigationService.NavigateToAsync<TaskSlideViewModel>((TaskFilter.FilteredList.ToList(), task));
        }

        /// <summary>
        /// Skips every shown task that is still to do, with the reason entered.
        /// </summary>
        private async Task SkipAllAsync()
        {
            // The popup is closed before the requests start.
            IsSkipAllTasksPopupOpen = false;
            // Takes a snapshot first, since each status change can change FilteredList while the
            // loop runs. The tasks are sent one at a time.
            foreach (var task in TaskFilter.FilteredList.Where(t => t.FilterStatus == TaskStatusEnum.Todo).ToList())
                await SetStatusAsync(task, TaskStatusEnum.Skipped, ReasonInput, false);
            // The reason is cleared only after every task has been sent, so all of them get the
            // same text.
            ReasonInput = null;
        }

        /// <summary>
        /// Counts and filters the tasks again with their new status.
        /// </summary>
        protected override void OnStatusChanged() => TaskFilter.SetItems(tasks);

        /// <summary>
        /// Back from the slide, which gives the list's tasks their new status, counts them again.
        /// </summary>
        public override void OnAppearing(object sender, EventArgs e) => OnStatusChanged();

        /// <summary>
        /// Copies the server's TaskItem into the list model. The area path comes from Settings, and
        /// the server status becomes FilterStatus.
        /// </summary>
        private static BasicTaskModel ToModel(TaskItem task) => new CompletedTaskListItemViewModel
        {
            Id = task.Id,
            TemplateId = task.TemplateId,
            Name = task.Name,
            Description = task.Description,
            AreaPath = Settings.WorkAreaName,
            Picture = task.Picture,
            Video = task.Video,
            MarkedAt = task.MarkedAt,
            Comment = CommentModel.From(task.Comment),
            Properties = task.Properties,
            DueAt = task.DueAt,
            FilterStatus = task.Status,
            SkipReason = task.SkipReason,
            PictureProof = task.PictureProof,
            ActionBubbleCount = task.ActionsCount,
            Score = task.Score
        };
    }
}
