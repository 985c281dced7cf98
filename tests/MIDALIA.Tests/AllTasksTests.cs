/*
 * Checks the phone's All tasks overview. The area buttons filter the templates, and the to-do and
 * done counts shown must match the server's tasks. A tap while navigation is disabled does
 * nothing. Once enabled, the same tap opens a slide page whose position label and selected task
 * follow the cover flow, and tapping the cover flow opens the task's detail.
 */
using System.Linq;
using Autofac;
using FormsHost;
using MIDALIA.Api.Models.Enumerations;
using MIDALIA.Core.ApiHandlers;
using MIDALIA.Core.Enumerations;
using MIDALIA.Core.ViewModels.AllTasks;
using MIDALIA.Forms.PhoneViews.Menu;
using MIDALIA.Forms.Views;
using MIDALIA.Forms.Views.Shared;
using MIDALIA.Forms.Views.Tasks;
using PanCardView;
using Xamarin.Forms;
using Xunit;
using static MIDALIA.Tests.AppDriver;

namespace MIDALIA.Tests
{
    [Collection("app")]
    public class AllTasksTests
    {
        [Fact]
        public void AllTasksFiltersByAreaWithCountsAndATapSwipesThroughTheTemplatesToTheirDetail()
        {
            // The tasks tab is stored before entering the area, so the menu opens on the overview
            // that holds the All tasks entry.
            MIDALIA.Core.Classes.Settings.TabIndex = (int)Tab.TASKS;
            EnterArea(TargetIdiom.Phone, "Packaging");
            var overview = Host.Run(() => ((NavigationPage)Host.WaitFor<MobileMenuPage>().CurrentPage).CurrentPage);
            Tap(overview, "All tasks");

            var page = Host.WaitFor<AllTasksPage>();
            Eventually(() => Host.Describe(page).Contains("Calibrate seal tester"));
            Assert.DoesNotContain("Check forklift battery", Host.Describe(page));
            Tap(page, "Warehouse");
            Eventually(() => Host.Describe(page).Contains("Check forklift battery") && !Host.Describe(page).Contains("Calibrate seal tester"));
            var tasks = MIDALIA.Core.App.Container.Resolve<ApiClient>().GetTasksAsync(3).Result.Where(t => t.TemplateId == 11).ToList();
            var due = tasks.Count(t => t.Status == TaskStatusEnum.Todo);
            Assert.Contains($"{due} to do, {tasks.Count - due} done", Host.Describe(page));

            Host.Run(page.RecalculateViewElementsPositions);
            Tap(page, "Count pallets");
            Assert.Same(page, Host.Run(() => Host.CurrentPage));
            // The first tap is ignored while navigation is off; after enabling it, the same tap
            // opens the slide page.
            Host.Run(() => page.IsNavigationEnabled = true);

            Tap(page, "Count pallets");
            var slide = Host.WaitFor<AllTasksSlidePage>();
            var viewModel = (AllTasksSlideViewModel)slide.BindingContext;
            Assert.Contains($"1/{viewModel.AllTasks.Count}", Host.Describe(slide));
            Host.Run(() => Find<CoverFlowView>(slide).SelectedIndex = 1);
            Assert.Contains($"2/{viewModel.AllTasks.Count}", Host.Describe(slide));
            Assert.Equal("Check forklift battery", viewModel.SelectedTask.Name);

            Host.Run(() => Find<CoverFlowView>(slide).GestureRecognizers.OfType<TapGestureRecognizer>().Single().SendTapped(Find<CoverFlowView>(slide)));
            var detail = Host.WaitFor<ItemsDetailPage>();
            Assert.Contains("Check forklift battery", Host.Describe(detail));
            // The detail must show no unset date, which would print as 01-01-0001, and no Overdue
            // mark.
            Assert.DoesNotContain("01-01-0001", Host.Describe(detail));
            Assert.DoesNotContain("Overdue", Host.Describe(detail));
        }
    }
}
