/*
 * Tests the work area screen of the running app after a login, on both phone and tablet layouts.
 * The screen is reached and driven through the AppDriver helpers, and the tests check picking,
 * refreshing, media download and QR selection against Settings, the view model and the files
 * written. The "app" collection keeps these tests from running in parallel with others in that
 * collection, since the host, Settings and camera are shared.
 */
using System.IO;
using FormsHost;
using MIDALIA.Core.Classes;
using MIDALIA.Core.ViewModels;
using MIDALIA.Forms.Controls.AppBars;
using MIDALIA.Forms.Controls.Buttons;
using MIDALIA.Forms.Controls.CustomLabels;
using MIDALIA.Forms.PhoneViews.Areas;
using MIDALIA.Forms.Views;
using Syncfusion.XForms.Buttons;
using Xamarin.Forms;
using Xunit;
using static MIDALIA.Tests.AppDriver;

namespace MIDALIA.Tests
{
    [Collection("app")]
    public class WorkAreaTests
    {
        [Fact]
        public void PickingAnAreaAndContinuingStoresTheAreaInSettings()
        {
            Login(Start(TargetIdiom.Phone), "operator", "operator1");
            var page = Host.WaitFor<MobileWorkAreaPage>();
            Eventually(() => Host.Describe(page).Contains("Packaging"));

            Tap(page, "Packaging");
            // Continuing uses the SubmitButton's click. The test expects Packaging to be stored
            // with id 2.
            Host.Run(Find<SubmitButton>(page).SendClicked);

            Eventually(() => Settings.WorkAreaId == 2);
            Assert.Equal("Packaging", Settings.WorkAreaName);
        }

        [Fact]
        public void PullingToRefreshListsTheAreasAgainAndKeepsTheSelection()
        {
            Login(Start(TargetIdiom.Phone), "operator", "operator1");
            var page = Host.WaitFor<MobileWorkAreaPage>();
            var viewModel = (WorkAreaViewModel)page.BindingContext;
            Eventually(() => viewModel.HasItems);
            Tap(page, "Warehouse");
            // Keeps a reference to the current list, so the refresh can be detected when WorkAreas
            // is replaced by a new collection.
            var listed = viewModel.WorkAreas;

            Host.Run(() => Find<RefreshView>(page).IsRefreshing = true);

            Eventually(() => viewModel.WorkAreas != listed && !viewModel.IsRefreshing);
            Assert.Equal(3, viewModel.WorkAreas.Count);
            // The selection survives the reload: Warehouse stays both the SelectedArea and marked
            // IsSelected.
            Assert.Equal("Warehouse", viewModel.SelectedArea.Name);
            Assert.True(viewModel.SelectedArea.IsSelected);
        }

        [Fact]
        public void ContinuingWithDownloadMediaOnSavesTheAreaPicture()
        {
            // A fresh random folder means the file check below cannot match a picture left by an
            // earlier run.
            Settings.MediaFolder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Login(Start(TargetIdiom.Tablet), "operator", "operator1");
            var page = Host.WaitFor<WorkAreaPage>();
            Eventually(() => Host.Describe(page).Contains("Assembly line"));

            Host.Run(() => Find<SfSwitch>(page).IsOn = true);
            Tap(page, "Assembly line");
            // The continue button is picked out as the only SfButton with a command.
            Host.Run(Find<SfButton>(page, b => b.Command != null).SendClicked);

            Eventually(() => File.Exists(Path.Combine(Settings.MediaFolder, "assembly.png")));
            Assert.True(Settings.DownloadMedia);
        }

        [Fact]
        public void QRCodeSelectsTheAreaItNamesAndAnUnknownCodeGivesTheMessage()
        {
            Login(Start(TargetIdiom.Tablet), "operator", "operator1");
            var page = Host.WaitFor<WorkAreaPage>();
            var viewModel = (WorkAreaViewModel)page.BindingContext;
            Eventually(() => viewModel.HasItems);
            var qrButton = Host.Run(() => Find<IconButton>(Find<AppBarWithUser>(page)));
            // Scanning raises the first tap recognizer on the QR icon button in the app bar.
            void Scan() => Host.Run(() => ((TapGestureRecognizer)qrButton.GestureRecognizers[0]).SendTapped(qrButton));

            // The scanned code "3" is expected to select Warehouse.
            Camera.CodeInView = "3";
            Scan();
            Eventually(() => viewModel.SelectedArea?.Name == "Warehouse");

            Camera.CodeInView = "Paint shop";
            Scan();
            Eventually(() => Host.Alerts.Contains("No work area has this code."));
            // An unknown code shows the alert and leaves the previous selection as it was.
            Assert.Equal("Warehouse", viewModel.SelectedArea.Name);
        }
    }
}
