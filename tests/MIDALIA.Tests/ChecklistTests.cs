using System.Linq;
using System.Threading.Tasks;
using Autofac;
using FormsHost;
using MIDALIA.Api.Models.Checklists;
using MIDALIA.Api.Models.Enumerations;
using MIDALIA.Core.ApiHandlers;
using MIDALIA.Core.Interfaces;
using MIDALIA.Core.Models.Users;
using MIDALIA.Core.ViewModels;
using MIDALIA.Forms.Controls.Buttons;
using MIDALIA.Forms.PhoneViews.Areas;
using MIDALIA.Forms.Views;
using SkiaSharp.Views.Forms;
using Syncfusion.SfPdfViewer.XForms;
using Xamarin.Forms;
using Xunit;
using static MIDALIA.Tests.AppDriver;

namespace MIDALIA.Tests
{
    [Collection("app")]
    public class ChecklistTests
    {
        private static ApiClient Api => MIDALIA.Core.App.Container.Resolve<ApiClient>();

        /// <summary>
        /// Logs in as the operator in the Warehouse area, where no other test works.
        /// </summary>
        private static void StartInWarehouse()
        {
            Login(Start(TargetIdiom.Phone), "operator", "operator1");
            var page = Host.WaitFor<MobileWorkAreaPage>();
            Eventually(() => Host.Describe(page).Contains("Warehouse"));
            Tap(page, "Warehouse");
            Host.Run(Find<SubmitButton>(page).SendClicked);
            Eventually(() => MIDALIA.Core.Classes.Settings.WorkAreaId == 3);
        }

        /// <summary>
        /// A checklist of the template with every item answered OK, on its sign page.
        /// </summary>
        private static (Checklist, ChecklistSignPage) SignPageOfDoneChecklist(int templateId)
        {
            StartInWarehouse();
            var checklist = Task.Run(async () =>
            {
                var started = await Api.StartChecklistAsync("checklists", templateId);
                foreach (var item in started.Items)
                    started = await Api.SaveAnswerAsync("checklists", started.Id, new ChecklistAnswer { ItemId = item.Id, Status = TaskStatusEnum.Ok });
                return started;
            }).Result;
            Host.Run(() => MIDALIA.Core.App.Container.Resolve<INavigationService>().NavigateToAsync<ChecklistSignViewModel>(checklist));
            return (checklist, Host.WaitFor<ChecklistSignPage>());
        }

        private static void Draw(SKCanvasView pad) => Host.Run(() =>
        {
            IPanGestureController pan = (PanGestureRecognizer)pad.GestureRecognizers[0];
            pan.SendPanStarted(pad, 1);
            pan.SendPan(pad, 40, 10, 1);
            pan.SendPanCompleted(pad, 1);
        });

        [Fact]
        public void SigningStoresTheSignedChecklistAndShowsItsPdf()
        {
            var (checklist, page) = SignPageOfDoneChecklist(3);
            var submit = Host.Run(() => Find<SubmitButton>(page));
            Assert.False(Host.Run(() => submit.IsEnabled));

            Draw(Host.Run(() => Find<SKCanvasView>(page)));
            Assert.True(Host.Run(() => submit.IsEnabled));
            Host.Run(submit.SendClicked);

            var pdfPage = Host.WaitFor<ChecklistPdfPage>();
            var signed = Task.Run(() => Api.GetChecklistAsync("checklists", checklist.Id)).Result;
            Assert.Equal("Olga Operator", Assert.Single(signed.Signatures).SignedBy);
            Eventually(() => Find<SfPdfViewer>(pdfPage).PageCount == 1);
        }

        [Fact]
        public void DoubleSignatureWaitsForTheSecondPadAndStoresTheCoSignersKept()
        {
            var (checklist, page) = SignPageOfDoneChecklist(4);
            var viewModel = (ChecklistSignViewModel)page.BindingContext;
            Eventually(() => viewModel.Users?.Count > 0);
            var manager = viewModel.Users.Single(u => u.FullName == "Max Manager");
            Host.Run(() =>
            {
                viewModel.OpenUserPopupCommand.Execute(null);
                viewModel.AutoCompleteSelectedCommand.Execute(new Syncfusion.SfAutoComplete.XForms.SelectionChangedEventArgs { Value = manager });
                viewModel.AutoCompleteSelectedCommand.Execute(new Syncfusion.SfAutoComplete.XForms.SelectionChangedEventArgs { Value = new UserProfileModel { FullName = "Removed Again" } });
                viewModel.RemoveUserCommand.Execute(viewModel.PopupUsers.Last());
                viewModel.SubmitUserPopupCommand.Execute(null);
            });
            Assert.Equal("Max Manager", viewModel.CoSignerName);

            var pads = Host.Run(() => Host.Descendants(page).OfType<SKCanvasView>().ToList());
            Draw(pads[0]);
            Assert.False(viewModel.ButtonEnabled);
            Draw(pads[1]);
            Host.Run(Find<SubmitButton>(page).SendClicked);

            Host.WaitFor<ChecklistPdfPage>();
            var signed = Task.Run(() => Api.GetChecklistAsync("checklists", checklist.Id)).Result;
            Assert.Equal(new[] { "Olga Operator", "Max Manager" }, signed.Signatures.Select(s => s.SignedBy));
        }
    }
}
