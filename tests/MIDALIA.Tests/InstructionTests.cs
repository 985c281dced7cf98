using System.Linq;
using Autofac;
using FormsHost;
using MIDALIA.Core.Interfaces;
using MIDALIA.Core.Models.Tasks;
using MIDALIA.Core.ViewModels.Base;
using MIDALIA.Core.ViewModels.Shared;
using MIDALIA.Core.ViewModels.Steps;
using Syncfusion.XForms.Buttons;
using MIDALIA.Forms.Views;
using MIDALIA.Forms.Views.Shared;
using MIDALIA.Forms.Views.Step;
using Xamarin.Forms;
using Xunit;
using static MIDALIA.Tests.AppDriver;

namespace MIDALIA.Tests
{
    [Collection("app")]
    public class InstructionTests
    {
        /// <summary>
        /// Logs in on a tablet, picks the area and opens the view model's page as the app's
        /// navigation does.
        /// </summary>
        private static void OpenInArea<TViewModel>(string area, object parameter = null) where TViewModel : BaseViewModel
        {
            Login(Start(TargetIdiom.Tablet), "operator", "operator1");
            var areas = Host.WaitFor<WorkAreaPage>();
            Eventually(() => Host.Describe(areas).Contains(area));
            Tap(areas, area);
            Host.Run(Find<SfButton>(areas, b => b.Command != null).SendClicked);
            Eventually(() => MIDALIA.Core.Classes.Settings.WorkAreaName == area);
            Host.Run(() => MIDALIA.Core.App.Container.Resolve<INavigationService>().NavigateToAsync<TViewModel>(parameter));
        }

        [Fact]
        public void StepsShowTwoByTwoAndAStepOpensItsDetailWhichSwipesToTheNext()
        {
            OpenInArea<StepsViewModel>("Assembly line", new BasicTaskModel { TemplateId = 1, Name = "Check torque wrench" });
            var page = Host.WaitFor<StepsPage>();
            var viewModel = (StepsViewModel)page.BindingContext;
            Eventually(() => viewModel.TaskTuples?.Count == 2);
            Assert.Null(viewModel.TaskTuples[1].Item2);
            Assert.Contains("Set the scale to 25 Nm.", Host.Describe(page));

            Host.Run(() => viewModel.DetailCommand.Execute(viewModel.TaskTuples[0].Item2));
            var detail = Host.WaitFor<ItemsDetailPage>();
            Assert.Contains("Step 2", Host.Describe(detail));
            Host.Run(() => ((ItemsDetailViewModel)detail.BindingContext).SwipedLeft.Execute("Left"));
            Assert.Contains("Tighten a test bolt until the wrench clicks.", Host.Describe(detail));
        }
    }
}
