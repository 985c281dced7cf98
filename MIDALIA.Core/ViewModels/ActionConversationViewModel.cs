using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using MIDALIA.Core.Extensions;
using MIDALIA.Core.Interfaces;
using MIDALIA.Core.Models.Actions;
using MIDALIA.Core.ViewModels.Base;

namespace MIDALIA.Core.ViewModels
{
    /// <summary>
    /// An action's conversation, titled by the action; its filter options are the messages, the
    /// action's photos, which open the action's detail, and the task it was made from, if any.
    /// </summary>
    public class ActionConversationViewModel : BaseViewModel
    {
        private const int Messages = 0, Photos = 1, TaskOption = 2;
        private BasicActionsModel action;
        private List<FilterModel> filterOptions;
        private FilterModel selectedFilter;

        public ActionConversationViewModel(INavigationService navigationService) : base(navigationService)
        {
        }

        public List<FilterModel> FilterOptions { get => filterOptions; set => SetProperty(ref filterOptions, value); }

        public FilterModel SelectedFilter
        {
            get => selectedFilter;
            set
            {
                if (!SetProperty(ref selectedFilter, value))
                    return;
                if (value?.Id == Photos)
                    NavigationService.NavigateToAsync<ActionDetailViewModel>(action);
                else if (value?.Id == TaskOption)
                    NavigationService.NavigateToAsync<ActionTaskTemplateDetailViewModel>(action.TaskId);
            }
        }

        /// <summary>
        /// The parameter is the action (BasicActionsModel).
        /// </summary>
        public override Task Init(object parameter = null)
        {
            action = (BasicActionsModel)parameter;
            Title = action.Description;
            var options = new List<FilterModel>
            {
                new FilterModel { Id = Messages, Name = "ACTION_CONVERSATION_MESSAGES".GetValueFromDictionary() },
                new FilterModel { Id = Photos, Name = "ACTION_CONVERSATION_PHOTOS".GetValueFromDictionary() }
            };
            if (action.TaskId != null)
                options.Add(new FilterModel { Id = TaskOption, Name = "ACTION_CONVERSATION_TASK".GetValueFromDictionary() });
            FilterOptions = options;
            SelectedFilter = options[Messages];
            return base.Init(parameter);
        }

        /// <summary>
        /// Back from the photos or the task, the messages are selected again, so either can be
        /// picked once more.
        /// </summary>
        public override void OnAppearing(object sender, EventArgs e)
        {
            if (IsInitialized)
                SelectedFilter = FilterOptions[Messages];
        }
    }
}
