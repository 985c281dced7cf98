/*
 * Drives the running app through the report screens and checks their figures against data that
 * these tests store on their own in-process server. OwnServer is an xUnit class fixture, created
 * once for the class. It starts the API server on a free local port and points Settings.ServerUrl
 * at it, so the counts reflect only what these tests store, and it restores the previous address
 * when disposed. Each test starts at login through OpenDashboard, which walks the phone or tablet
 * menu to the ReportPage. From there the tests follow links to the checklist and action reports.
 * The private Tap helper clicks native views of a rendered Android window, found by their shown
 * text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Autofac;
using FormsHost;
using Microsoft.AspNetCore.Builder;
using Syncfusion.XForms.Buttons;
using MIDALIA.Api.Models.Checklists;
using MIDALIA.Api.Models.Enumerations;
using MIDALIA.Api.Models.Reporting;
using MIDALIA.Api.Server;
using MIDALIA.Core.ApiHandlers;
using MIDALIA.Core.Classes;
using MIDALIA.Core.Interfaces;
using MIDALIA.Core.ViewModels;
using MIDALIA.Core.ViewModels.Actions;
using MIDALIA.Core.ViewModels.Reports;
using MIDALIA.Forms.Controls;
using MIDALIA.Forms.Controls.Buttons;
using MIDALIA.Forms.Controls.DateTimePicker;
using MIDALIA.Forms.PhoneViews.Areas;
using MIDALIA.Forms.PhoneViews.Menu;
using MIDALIA.Forms.PhoneViews.Reports;
using MIDALIA.Forms.Views;
using MIDALIA.Forms.Views.Actions;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;
using static MIDALIA.Tests.AppDriver;
using Window = AndroidHost.Window;

namespace MIDALIA.Tests
{
    /// <summary>
    /// xUnit runs the classes of one collection one at a time, so these tests never drive the app
    /// alongside the other classes in "app".
    /// </summary>
    [Collection("app")]
    public class ReportTests : IClassFixture<ReportTests.OwnServer>
    {
        /// <summary>
        /// A server of the report tests' own, so that what other tests store changes no count.
        /// </summary>
        public sealed class OwnServer : IDisposable
        {
            /// <summary>
            /// Field initializers run before the constructor body, so this captures the address in
            /// use before the constructor replaces it.
            /// </summary>
            private readonly string url = Settings.ServerUrl;
            /// <summary>
            /// Port 0 lets the operating system pick a free port, so the real address is known only
            /// after the server starts.
            /// </summary>
            private readonly WebApplication server = ServerApp.Build(new[] { "--urls", "http://127.0.0.1:0" });

            public OwnServer()
            {
                server.StartAsync().GetAwaiter().GetResult();
                // The bound URL has no trailing slash, so one is added because relative paths are
                // appended to ServerUrl, as the task tests do with stored file paths.
                Settings.ServerUrl = server.Urls.First() + "/";
            }

            public void Dispose()
            {
                // The server is stopped first and the address restored after; this runs once,
                // after the class's last test.
                server.StopAsync().GetAwaiter().GetResult();
                Settings.ServerUrl = url;
            }
        }

        /// <summary>
        /// Logs in, picks the area and opens the report entry: the phone's menu tab, the tablet's
        /// side menu.
        /// </summary>
        private static ReportPage OpenDashboard(string area, TargetIdiom idiom = TargetIdiom.Phone)
        {
            Login(Start(idiom), "operator", "operator1");
            Page areas = idiom == TargetIdiom.Phone ? Host.WaitFor<MobileWorkAreaPage>() : Host.WaitFor<WorkAreaPage>();
            // The area list may still be filling when the page appears, so the test waits until
            // the area's name is shown before tapping it.
            Eventually(() => Host.Describe(areas).Contains(area));
            AppDriver.Tap(areas, area);
            if (idiom == TargetIdiom.Phone)
            {
                // On the phone the chosen area is confirmed with the submit button, then the
                // reports tab is selected by its index in the menu's children.
                Host.Run(Find<SubmitButton>(areas).SendClicked);
                var menu = Host.WaitFor<MobileMenuPage>();
                Host.Run(() => menu.CurrentPage = menu.Children[(int)Tab.REPORTS]);
                AppDriver.Tap(menu, "Reports Page");
            }
            else
            {
                // On the tablet the area is confirmed with the SfButton that has a command, and
                // the reports entry is reached through the task report's side menu.
                Host.Run(Find<SfButton>(areas, b => b.Command != null).SendClicked);
                AppDriver.Tap(Host.WaitFor<TaskReportPage>(), "Reports");
                AppDriver.Tap(Host.WaitFor<MobileReportsPage>(), "Reports Page");
            }
            return Host.WaitFor<ReportPage>();
        }

        [Fact]
        public void TheReportEntryOpensTheDashboardWhoseTreeOpensTheReportOfANode()
        {
            var page = OpenDashboard("Assembly line");
            var dashboard = (ReportPageViewModel)page.BindingContext;
            Assert.Equal(1, dashboard.Overview.ActionsOpen);
            var total = page.FindByName<StackLayout>("Tasks30DayTotal");
            // The first child label of the Tasks30DayTotal block shows the view model's total as
            // text.
            Assert.Equal(dashboard.Tasks30DayTotal.ToString(), Host.Run(() => ((Label)total.Children[0]).Text));
            // At the first size the block sits in column 1, row 0; after a layout at 800 by 400 it
            // sits in column 0, row 1, so the grid places it from the page's size.
            Assert.Equal((1, 0), Host.Run(() => (Grid.GetColumn(total), Grid.GetRow(total))));
            Host.Run(() => page.Layout(new Rectangle(0, 0, 800, 400)));
            Assert.Equal((0, 1), Host.Run(() => (Grid.GetColumn(total), Grid.GetRow(total))));

            var window = Host.Run(() =>
            {
                // Forms.Init sets Device.PlatformServices; keeping and restoring them leaves the
                // host's services in place while the tree view gets a native Android renderer.
                var services = Device.PlatformServices;
                Xamarin.Forms.Forms.Init(Android.App.Application.Context);
                Device.PlatformServices = services;
                // The tree view is rendered into a 360 by 600 window, so taps land on native views
                // at real coordinates.
                var shown = new Window(360, 600);
                shown.SetContent((Android.Views.View)Platform.CreateRendererWithContext(page.FindByName<View>("treeView"), Android.App.Application.Context));
                return shown;
            });
            // Expanding the area node shows its checklists; tapping one opens that checklist's
            // report.
            Host.Run(() => Tap(window, "Assembly line", expander: true));
            Host.Run(() => Tap(window, "Start of shift"));
            var report = Host.WaitFor<ChecklistReportPage>();
            Assert.Contains("Start of shift", Host.Describe(report));
        }

        [Fact]
        public void TheChecklistReportGivesThePercentagesOfTheSignedChecklists()
        {
            var dashboard = (ReportPageViewModel)OpenDashboard("Assembly line").BindingContext;
            var api = MIDALIA.Core.App.Container.Resolve<ApiClient>();
            // Three checklists of template 1 are started, answered and signed. The answers are OK
            // and NotOk, then two NotOk, then OK and Skipped: 2 OK, 3 NotOk and 1 Skipped in all.
            foreach (var answers in new[] { new[] { TaskStatusEnum.Ok, TaskStatusEnum.NotOk }, new[] { TaskStatusEnum.NotOk, TaskStatusEnum.NotOk }, new[] { TaskStatusEnum.Ok, TaskStatusEnum.Skipped } })
                Task.Run(async () =>
                {
                    var checklist = await api.StartChecklistAsync("checklists", 1);
                    for (var i = 0; i < answers.Length; i++)
                        await api.SaveAnswerAsync("checklists", checklist.Id, new ChecklistAnswer { ItemId = checklist.Items[i].Id, Status = answers[i] });
                    await api.SignChecklistAsync("checklists", checklist.Id, new List<Signature>());
                }).GetAwaiter().GetResult();

            // The report is opened directly through the navigation service, with the dashboard's
            // first area as the parameter.
            Host.Run(() => { MIDALIA.Core.App.Container.Resolve<INavigationService>().NavigateToAsync<ChecklistReportViewModel>(dashboard.Areas[0]); });
            var page = Host.WaitFor<ChecklistReportPage>();
            var report = (ChecklistReportViewModel)page.BindingContext;

            // Start of shift has the 3 signed checklists, 100 percent; Machine cleaning has none.
            Assert.Equal(new[] { "Start of shift 3 100", "Machine cleaning 0 0" }, report.HowOften.Select(i => $"{i.Subscript} {i.CountNr} {i.PercentageRelative}"));
            // Counts per status, in the order the chart gives them: 2 OK, 3 NotOk, 1 Skipped, as
            // stored above.
            Assert.Equal(new[] { 2, 3, 1 }, report.HowDidWePerform[0].Select(c => c.NrOfItems));
            // Emergency stop tested failed twice and Guards in place once; of the 3 NotOk answers,
            // 2 and 1 give 66 and 33.
            Assert.Equal(new[] { "Emergency stop tested 2 66", "Guards in place 1 33" }, report.Top5Deviations.Select(i => $"{i.Name} {i.CountNr} {i.CalculatedPercentage}"));
            Assert.Equal(0, report.DoWeFollow[0].PercentageActionDone);
            Assert.Contains("Emergency stop tested", Host.Describe(page));

            // A newly resolved dashboard view model is initialized to read the totals after the
            // three signed checklists.
            var overview = MIDALIA.Core.App.Container.Resolve<ReportPageViewModel>();
            Host.Run(() => { overview.Init(); });
            Eventually(() => overview.Overview.ChecklistsDone == 3);
            Assert.Equal(40, overview.ChecklistItemsOkPercentage);
        }

        [Fact]
        public void TheActionReportCountsTheAreasActionsAndARowOpensTheActionsBehindIt()
        {
            // The tablet dashboard's layout is checked first: the Q3 labels share the total's X
            // and start at or below its bottom.
            var dashboard = OpenDashboard("Warehouse", TargetIdiom.Tablet);
            var (total, labels) = (dashboard.FindByName<StackLayout>("Tasks30DayTotal"), dashboard.FindByName<Grid>("LabelsGridQ3"));
            Assert.Equal((true, true), Host.Run(() => (labels.X == total.X, labels.Y >= total.Bounds.Bottom)));
            var blocks = new[] { "LabelsGridQ1", "Tasks30DayTotal", "LabelsGridQ2", "LabelsGridQ3" }.Select(dashboard.FindByName<View>).ToArray();
            // True when every block has a height and no block's bounds overlap another's; this is
            // checked at the first size and again at 600 by 900.
            bool Apart() => Host.Run(() => blocks.All(a => a.Height > 0 && blocks.All(b => a == b || !a.Bounds.IntersectsWith(b.Bounds))));
            Assert.True(Apart());
            Host.Run(() => dashboard.Layout(new Rectangle(0, 0, 600, 900)));
            Assert.True(Apart());
            // The 33% figure links to the action report.
            AppDriver.Tap(dashboard, "33%");
            var page = Host.WaitFor<ActionReportPage>();
            // The test waits until the closed count is filled and chart 5 has the page as its
            // delegate before reading that chart's items.
            Eventually(() => page.FindByName<Label>("ClosedCountLabel").Text == "1" && page.FindByName<VerticalReportBars1>("SfCartesianChart5").Delegate == page);
            Assert.Equal("1", Host.Run(() => page.FindByName<Label>("OverdueCountLabel").Text));
            // Each entry gives the subscript, the done count and the to-do count: one action open,
            // one overdue, one closed.
            Assert.Equal(new[] { "Open 0 1", "Overdue 0 1", "Closed 1 0" },
                Host.Run(() => page.FindByName<VerticalReportBars1>("SfCartesianChart5").ItemsSource.Select(c => $"{c.Subscript} {c.NrDone} {c.NrTodo}")));

            var month = Find<NoHintDatePicker>(page);
            Host.Run(() =>
            {
                // Setting the date, then focusing and unfocusing through the renderer path, stands
                // for a user picking a month in the native picker.
                month.Date = new DateTime(2020, 1, 20);
                ((IElementController)month).SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, true);
                ((IElementController)month).SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, false);
            });
            // After January 2020 is picked, chart 2 has five periods: one done in the third and
            // one to do in the fifth.
            Eventually(() => string.Join(",", page.FindByName<VerticalReportBars1>("SfCartesianChart2").ItemsSource.Select(c => $"{c.NrDone}{c.NrTodo}")) == "00,00,10,00,01");
            var report = (ActionReportViewModel)page.BindingContext;
            // Switching the report type to this year gives 12 periods, one per month.
            Host.Run(() => page.FindByName<Picker>("ReportTypePicker").SelectedItem = nameof(ReportType.ThisYear));
            Eventually(() => report.ActionsPerPeriod.Count == 12);

            // Tapping Closed opens the list of actions behind that row; after a refresh it holds
            // only action 4.
            AppDriver.Tap(page, "Closed");
            var actions = Host.WaitFor<ActionReportActionsPage>();
            Assert.Contains("Clear the emergency exit", Host.Describe(actions));
            var list = (ActionReportActionsViewModel)actions.BindingContext;
            Host.Run(() => list.RefreshCommand.Execute(null));
            Eventually(() => !list.IsRefreshing);
            Assert.Equal(new[] { 4 }, list.Actions.Select(a => a.Id));

            // Cancel returns to the same ActionReportPage instance, whose chart 5 shows its three
            // rows again.
            Host.Run(() => list.CancelCommand.Execute(null));
            Assert.Same(page, Host.WaitFor<ActionReportPage>());
            Eventually(() => page.FindByName<VerticalReportBars1>("SfCartesianChart5").ItemsSource?.Count == 3);
        }

        private static void Tap(Window window, string text, bool expander = false)
        {
            // Finds the first shown view with that text. With expander set, the tapped view is
            // another one on the same row that starts further left, such as the node's expander.
            var row = window.Shows().First(s => s.Text == text).Bounds;
            var tapped = expander ? window.Shows().First(s => s.Bounds.Top == row.Top && s.Bounds.Left < row.Left).Bounds : row;
            window.Tap(tapped.CenterX, tapped.CenterY);
        }
    }
}
