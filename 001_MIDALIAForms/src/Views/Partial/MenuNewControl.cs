using System;
using System.Threading.Tasks;
using Autofac;
using MIDALIA.Core.Interfaces;
using MIDALIA.Core.ViewModels;
using MIDALIA.Core.ViewModels.Assessments;
using MIDALIA.Core.ViewModels.Feed;
using MIDALIA.Core.ViewModels.Menu;
using MIDALIA.Forms.Classes;
using Xamarin.Forms;

namespace MIDALIA.Forms.Views.Partial
{
    /// <summary>
    /// The tablet's side menu: the app's sections, in the order of the phone's tabs; a tap opens
    /// the section's page in place of the current one, as the phone's tabs do, or, for a page
    /// without the side menu, on top of it, so back returns to the menu. Its colours come from the
    /// page's style classes.
    /// </summary>
    public class MenuNewControl : StackLayout
    {
        public MenuNewControl()
        {
            Padding = new Thickness(0, 20);
            Spacing = 20;
            Add("SIDEBAR_TITLE_HOME", navigation => navigation.SetRootAsync<HomeViewModel>());
            Add("CHECKLISTS_SCREEN_TITLE", navigation => navigation.SetRootAsync<ChecklistTemplatesViewModel>());
            Add("SIDEBAR_TITLE_TASKS", navigation => navigation.NavigateToAsync<TaskViewModel>());
            Add("SIDEBAR_TITLE_AUDIT", navigation => navigation.NavigateToAsync<AuditViewModel>());
            Add("SIDEBAR_TITLE_ACTIONS", navigation => navigation.SetRootAsync<ActionViewModel>());
            Add("SIDEBAR_TITLE_REPORT", navigation => navigation.NavigateToAsync<MenuViewModel>());
            Add("FEED_FACTORY_UPDATES", navigation => navigation.NavigateToAsync<FeedViewModel>());
            Add("SIDEBAR_TITLE_WORK_INSTRUCTIONS", navigation => navigation.NavigateToAsync<InstructionsViewModel>());
            Add("ONGOING_ASSESSMENT", navigation => navigation.NavigateToAsync<AssessmentInstructionItemsViewModel>());
            Add("COMPLETED_ASSESSMENTS", navigation => navigation.NavigateToAsync<CompletedAssessmentsViewModel>());
        }

        private void Add(string key, Func<INavigationService, Task> open)
        {
            var label = new Label { Text = key.Translate(), HorizontalTextAlignment = TextAlignment.Center };
            var tap = new TapGestureRecognizer();
            tap.Tapped += async (sender, e) => await open(MIDALIA.Core.App.Container.Resolve<INavigationService>());
            label.GestureRecognizers.Add(tap);
            Children.Add(label);
        }
    }
}
