using System.Linq;
using Autofac;
using FormsHost;
using MIDALIA.Core.Interfaces;
using MIDALIA.Core.ViewModels;
using MIDALIA.Forms.Views;
using Xamarin.Forms;
using Xunit;
using static MIDALIA.Tests.AppDriver;

namespace MIDALIA.Tests
{
    [Collection("app")]
    public class TaskTests
    {
        [Fact]
        public void HomeShowsTheAreasTaskFigures()
        {
            EnterArea(TargetIdiom.Phone, "Assembly line");
            Host.Run(() => { MIDALIA.Core.App.Container.Resolve<INavigationService>().NavigateToAsync<HomeViewModel>(); });
            var page = Host.WaitFor<TaskReportPage>();
            Eventually(() => Host.Describe(page).Contains("Inspect safety guard"));
            var home = (HomeViewModel)page.BindingContext;
            Assert.Equal(new[] { 4, 4, 1, 5 }, home.Top5PI.Single().Select(c => c.NrOfItems));
            Assert.Equal(new[] { "Inspect safety guard:3:100", "Check emergency stop:1:50" }, home.Top5Deviations.Select(d => $"{d.Name}:{d.DisplayAmount}:{d.CalculatedPercentage}"));
            Assert.Equal((5, 2, 40), (home.DoWeFollow.Single().ActionCount, home.DoWeFollow.Single().ActionDoneCount, home.DoWeFollow.Single().PercentageActionDone));
        }
    }
}
