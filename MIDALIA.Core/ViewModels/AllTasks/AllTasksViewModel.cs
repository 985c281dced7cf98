/*
 * Shows every task template from the server, grouped by the path of its work area and limited to
 * the work area picked. A refresh loads the work areas and templates, giving each template its
 * area's name, then selects the area shown before, or Settings.WorkAreaId on the first load.
 * Setting SelectedWorkArea marks the matching area and rebuilds Groups. A tapped template opens
 * the slide view with the templates currently shown, flattened in group order.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using MIDALIA.Core.ApiHandlers;
using MIDALIA.Core.Classes;
using MIDALIA.Core.Extensions;
using MIDALIA.Core.Interfaces;
using MIDALIA.Core.Models.Areas;
using MIDALIA.Core.Models.Tasks;
using MIDALIA.Core.ViewModels.Base;
using Xamarin.Forms;

namespace MIDALIA.Core.ViewModels.AllTasks
{
    /// <summary>
    /// The task templates grouped by work area, filtered by the work area picked (at first the
    /// current one); a tap opens the templates shown in the slide view.
    /// </summary>
    public class AllTasksViewModel : BaseViewModel
    {
        private readonly ApiClient api;
        private List<TaskTemplateModel> templates = new List<TaskTemplateModel>();
        private List<BasicWorkAreaModel> workAreas;
        private BasicWorkAreaModel selectedWorkArea;
        /// <summary>
        /// Built only by the SelectedWorkArea setter.
        /// </summary>
        private List<TaskTemplateGroup> groups;

        public AllTasksViewModel(INavigationService navigationService, ApiClient api) : base(navigationService)
        {
            this.api = api;
            RefreshCommand = new Command(async () => await RefreshAsync());
            NavigateToAllTasksSlideCommand = new Command<TaskTemplateModel>(async task =>
                await NavigationService.NavigateToAsync<AllTasksSlideViewModel>((Groups.SelectMany(g => g).ToList(), task)));
        }

        public List<BasicWorkAreaModel> WorkAreas { get => workAreas; set => SetProperty(ref workAreas, value); }

        public BasicWorkAreaModel SelectedWorkArea
        {
            get => selectedWorkArea;
            set
            {
                SetProperty(ref selectedWorkArea, value);
                // Marks only the picked area, or none for null; WorkAreas must already be set.
                foreach (var area in WorkAreas)
                    area.IsSelected = area == value;
                // A null area shows every template, grouped by AreaPath.
                Groups = templates.Where(t => value == null || t.AreaId == value.Id)
                    .GroupBy(t => t.AreaPath)
                    .Select(g => new TaskTemplateGroup(g.Key, g))
                    .ToList();
            }
        }

        public List<TaskTemplateGroup> Groups { get => groups; private set => SetProperty(ref groups, value); }

        public ICommand RefreshCommand { get; }

        public ICommand NavigateToAllTasksSlideCommand { get; }

        public override async Task Init(object parameter = null)
        {
            Title = "ALL_TASKS_BUTTON_TITLE".GetValueFromDictionary();
            await RefreshAsync();
            await base.Init(parameter);
        }

        private async Task RefreshAsync()
        {
            await LoadFromServerAsync(async () =>
            {
                var areas = await api.GetWorkAreasAsync();
                // Keeps the area shown before the refresh; on the first load it falls back to the
                // settings area.
                var shown = SelectedWorkArea?.Id ?? Settings.WorkAreaId;
                // Each refresh makes new area models, so the selection is found again by Id below
                // rather than by reference.
                WorkAreas = areas.Select(a => new BasicWorkAreaModel { Id = a.Id, Name = a.Name, Picture = a.Picture }).ToList();
                templates = (await api.GetTaskTemplatesAsync())
                    .Select(t => new TaskTemplateModel(t, areas.FirstOrDefault(a => a.Id == t.AreaId)?.Name))
                    .ToList();
                // If no area has that id, the selection becomes null and every template shows.
                SelectedWorkArea = WorkAreas.FirstOrDefault(a => a.Id == shown);
            });
        }
    }

    /// <summary>
    /// The templates of one work area, under its name.
    /// </summary>
    public class TaskTemplateGroup : List<TaskTemplateModel>
    {
        /// <summary>
        /// The group is itself the list of templates, with Name as its header.
        /// </summary>
        public TaskTemplateGroup(string name, IEnumerable<TaskTemplateModel> templates) : base(templates)
        {
            Name = name;
        }

        public string Name { get; }
    }
}
