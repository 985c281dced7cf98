using System.Collections.Generic;
using System.Threading.Tasks;
using MIDALIA.Core.Extensions;
using MIDALIA.Core.Interfaces;
using MIDALIA.Core.Models.Actions;
using MIDALIA.Core.ViewModels.Base;

namespace MIDALIA.Core.ViewModels
{
    /// <summary>
    /// An action's conversation, titled by the action; its filter options are the messages and the
    /// action's photos, which open the action's detail.
    /// </summary>
    public class ActionConversationViewModel : BaseViewModel
    {
        private const int Messages = 0, Photos = 1;
        private BasicActionsModel action;
        private FilterModel selectedFilter;

        public ActionConversationViewModel(INavigationService navigationService) : base(navigationService)
        {
            FilterOptions = new List<FilterModel>
            {
                new FilterModel { Id = Messages, Name = "ACTION_CONVERSATION_MESSAGES".GetValueFromDictionary() },
                new FilterModel { Id = Photos, Name = "ACTION_CONVERSATION_PHOTOS".GetValueFromDictionary() }
            };
            selectedFilter = FilterOptions[Messages];
        }

        public List<FilterModel> FilterOptions { get; }

        public FilterModel SelectedFilter
        {
            get => selectedFilter;
            set
            {
                if (SetProperty(ref selectedFilter, value) && value?.Id == Photos)
                    NavigationService.NavigateToAsync<ActionDetailViewModel>(action);
            }
        }

        /// <summary>
        /// The parameter is the action (BasicActionsModel).
        /// </summary>
        public override Task Init(object parameter = null)
        {
            action = (BasicActionsModel)parameter;
            Title = action.Description;
            return base.Init(parameter);
        }
    }
}
