using System;
using System.Linq;
using Autofac;
using FormsHost;
using MIDALIA.Api.Models.Enumerations;
using MIDALIA.Core.Enumerations;
using MIDALIA.Core.Interfaces;
using MIDALIA.Core.ViewModels;
using MIDALIA.Forms.Controls.Buttons;
using MIDALIA.Forms.Views;
using Xamarin.Forms;
using Xunit;
using static MIDALIA.Tests.AppDriver;

namespace MIDALIA.Tests
{
    [Collection("app")]
    public class TaskListTests
    {
        [Fact]
        public void Smoke()
        {
            Login(Start(TargetIdiom.Tablet), "operator", "operator1");
            var areas = Host.WaitFor<WorkAreaPage>();
            Eventually(() => Host.Describe(areas).Contains("Packaging"));
            Tap(areas, "Packaging");
            Host.Run(Find<Syncfusion.XForms.Buttons.SfButton>(areas, b => b.Command != null).SendClicked);
            Host.WaitFor<TaskReportPage>();
            Host.Run(() => { MIDALIA.Core.App.Container.Resolve<INavigationService>().NavigateToAsync<TaskListViewModel>(TaskPeriod.Shift); });
            var page = Host.WaitFor<TaskListPage>();
            Eventually(() => Host.Describe(page).Contains("Restock boxes"));
            Console.WriteLine(Host.Describe(page));
        }
    }
}
