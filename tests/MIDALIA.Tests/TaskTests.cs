using System;
using System.Linq;
using Autofac;
using FormsHost;
using MIDALIA.Core.Interfaces;
using MIDALIA.Core.ViewModels;
using MIDALIA.Forms.Controls.Buttons;
using MIDALIA.Forms.PhoneViews.Areas;
using MIDALIA.Forms.Views;
using Xamarin.Forms;
using Xunit;
using static MIDALIA.Tests.AppDriver;

namespace MIDALIA.Tests
{
    [Collection("app")]
    public class TaskTests
    {
        private static void EnterArea(string area)
        {
            Login(Start(TargetIdiom.Phone), "operator", "operator1");
            var page = Host.WaitFor<MobileWorkAreaPage>();
            Eventually(() => Host.Describe(page).Contains(area));
            Tap(page, area);
            Host.Run(Find<SubmitButton>(page).SendClicked);
        }

        [Fact]
        public void HomeShowsTheAreasTaskFigures()
        {
            EnterArea("Assembly line");
            Eventually(() => MIDALIA.Core.Classes.Settings.WorkAreaId == 1);
            Host.Run(() => { MIDALIA.Core.App.Container.Resolve<INavigationService>().NavigateToAsync<HomeViewModel>(); });
            var page = Host.WaitFor<TaskReportPage>();
            Eventually(() => Host.Describe(page).Contains("Inspect safety guard"));
        }
    }
}
