/*
 * UI tests for the work instructions and the steps of a task, run on a tablet as the operator.
 * EnterArea logs in and enters an area, and OpenInArea then navigates straight to a view model
 * through the app's INavigationService, passing a task or instruction model as the parameter. The
 * tests check the two-by-two step tiles, the search and the tag filter over an instruction's
 * items, the slide and detail pages, and how an instruction opened from a task hides its menu,
 * search and dropdown. PickFromDropdown opens the filter dropdown and raises the tree view's item
 * tap through reflection.
 */
using System.Linq;
using Autofac;
using FormsHost;
using MIDALIA.Core.Interfaces;
using MIDALIA.Core.Models.Tasks;
using MIDALIA.Core.Enumerations;
using MIDALIA.Core.Models.Actions;
using MIDALIA.Core.Models.Instructions;
using MIDALIA.Core.ViewModels;
using MIDALIA.Core.ViewModels.Base;
using MIDALIA.Core.ViewModels.Shared;
using MIDALIA.Core.ViewModels.Steps;
using Syncfusion.XForms.Buttons;
using Syncfusion.TreeView.Engine;
using Syncfusion.XForms.TreeView;
using MIDALIA.Forms.Controls;
using MIDALIA.Forms.Views;
using MIDALIA.Forms.Views.Instructions;
using MIDALIA.Forms.Views.Partial;
using MIDALIA.Forms.Views.Shared;
using MIDALIA.Forms.Views.Step;
using Xamarin.Forms;
using Xunit;
using static MIDALIA.Tests.AppDriver;

namespace MIDALIA.Tests
{
    /// <summary>
    /// Shares the "app" collection with the other UI tests, so these tests never run in parallel
    /// with them.
    /// </summary>
    [Collection("app")]
    public class InstructionTests
    {
        /// <summary>
        /// Logs in on a tablet and picks the area; the home page shows.
        /// </summary>
        internal static TaskReportPage EnterArea(string area)
        {
            Login(Start(TargetIdiom.Tablet), "operator", "operator1");
            var areas = Host.WaitFor<WorkAreaPage>();
            Eventually(() => Host.Describe(areas).Contains(area));
            Tap(areas, area);
            Host.Run(Find<SfButton>(areas, b => b.Command != null).SendClicked);
            return Host.WaitFor<TaskReportPage>();
        }

        /// <summary>
        /// From the area's home page, opens the view model's page as the app's navigation does.
        /// </summary>
        internal static void OpenInArea<TViewModel>(string area, object parameter = null) where TViewModel : BaseViewModel
        {
            EnterArea(area);
            // Resolves the navigation service from the Autofac container, so the page opens with
            // the given parameter without tapping through the menus.
            Host.Run(() => MIDALIA.Core.App.Container.Resolve<INavigationService>().NavigateToAsync<TViewModel>(parameter));
        }

        [Fact]
        public void StepsShowTwoByTwoAndAStepOpensItsDetailWhichSwipesToTheNext()
        {
            // The BasicTaskModel's TemplateId selects the task template whose steps are listed.
            OpenInArea<StepsViewModel>("Assembly line", new BasicTaskModel { TemplateId = 1, Name = "Check torque wrench" });
            var page = Host.WaitFor<StepsPage>();
            var viewModel = (StepsViewModel)page.BindingContext;
            // Steps are paired into tuples. Two tuples with an empty second slot in the last one
            // means three steps.
            Eventually(() => viewModel.TaskTuples?.Count == 2);
            Assert.Null(viewModel.TaskTuples[1].Item2);
            Assert.Contains("Set the scale to 25 Nm.", Host.Describe(page));

            // TaskTuples[0].Item2 is the second step, which is why the detail page shows "Step 2".
            Host.Run(() => viewModel.DetailCommand.Execute(viewModel.TaskTuples[0].Item2));
            var detail = Host.WaitFor<ItemsDetailPage>();
            Assert.Contains("Step 2", Host.Describe(detail));
            // A left swipe moves the detail page on to the next step and shows that step's text.
            Host.Run(() => ((ItemsDetailViewModel)detail.BindingContext).SwipedLeft.Execute("Left"));
            Assert.Contains("Tighten a test bolt until the wrench clicks.", Host.Describe(detail));
        }

        /// <summary>
        /// Opens the dropdown and taps its row of the filter, as the tree view's platform delivers
        /// a tap.
        /// </summary>
        private static void PickFromDropdown(Page page, string name)
        {
            // Tapping the label that shows the selected filter's name opens the dropdown.
            Tap(page, ((InstructionsItemsViewModel)page.BindingContext).InstructionsFilter.SelectedFilter.Name);
            Host.Run(() =>
            {
                var tree = Find<SfTreeView>(Find<TreeDropdownFilter>(page));
                var filter = ((System.Collections.IEnumerable)tree.ItemsSource).Cast<FilterModel>().First(f => f.Name == name);
                // RaiseItemTapped is non-public, so it is looked up by name. If that method were
                // renamed, GetMethod would return null and Invoke would throw. The node only needs
                // the FilterModel as its Content.
                typeof(SfTreeView).GetMethod("RaiseItemTapped", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                    .Invoke(tree, new object[] { new TreeViewNode { Content = filter }, Point.Zero });
            });
        }

        [Fact]
        public void InstructionsAreSearchedAndOneOpensItsItemsFilteredByTagThenTheSlideAndAnItemsDetail()
        {
            Tap(Find<MenuNewControl>(EnterArea("Assembly line")), "Work instructions");
            var page = Host.WaitFor<InstructionsPage>();
            var instructions = (InstructionsViewModel)page.BindingContext;
            // Two instructions are seeded for this area.
            Eventually(() => instructions.InstructionsFilter.ItemsCount == 2);
            // Taps the label showing this glyph before the search bar's entry is typed into.
            Tap(page, "\uE8B6");
            Host.Run(() => Find<Entry>(Find<ExtSearchBar>(page)).Text = "torque");
            // Searching for "torque" leaves a single instruction.
            Eventually(() => instructions.InstructionsFilter.ItemsCount == 1);
            Assert.Contains("Using the torque wrench", Host.Describe(page));

            Host.Run(() => instructions.NavigateToInstructionTaskTemplates.Execute(instructions.InstructionsFilter.FilteredList.Single()));
            var itemsPage = Host.WaitFor<InstructionsItemsPage>();
            var items = (InstructionsItemsViewModel)itemsPage.BindingContext;
            Eventually(() => items.InstructionsFilter.ItemsCount == 3);
            // Tapping the LayoutSwitcher's single tap recognizer switches the items from list to
            // grid.
            Host.Run(() => Find<LayoutSwitcher>(itemsPage).GestureRecognizers.OfType<TapGestureRecognizer>().Single().SendTapped(Find<LayoutSwitcher>(itemsPage)));
            Assert.Equal(ListViewLayout.Grid, items.LayoutManager.ListLayout);
            PickFromDropdown(itemsPage, "Safety");
            // Picking a filter must also close the dropdown.
            Assert.False(items.IsDropdownOpen);
            Assert.Equal(new[] { "Wear gloves", "Store the wrench" }, items.InstructionsFilter.FilteredList.Select(i => i.Name));

            Host.Run(() => items.NavigateToCarouselViewCommand.Execute(items.InstructionsFilter.FilteredList.Last()));
            var slide = Host.WaitFor<InstructionsSlidePage>();
            // The slide opened with the last of two filtered items shows its position as "2/2", so
            // positions count within the filtered list.
            Assert.Contains("2/2", Host.Describe(slide));
            Host.Run(() => ((InstructionsSlideViewModel)slide.BindingContext).DetailCommand.Execute(items.InstructionsFilter.FilteredList.Last()));
            var detail = Host.WaitFor<ItemsDetailPage>();
            Assert.True(((ItemsDetailViewModel)detail.BindingContext).SelectedItem.HasVideo);
        }

        [Fact]
        public void TagFilterKeepsTheItemsWithTheTagTogetherWithTheSearchAndTheInstructionsEntryShowsAll()
        {
            OpenInArea<InstructionsItemsViewModel>("Assembly line", new InstructionsModel { Id = 1, Name = "Using the torque wrench" });
            var page = Host.WaitFor<InstructionsItemsPage>();
            var items = (InstructionsItemsViewModel)page.BindingContext;
            Eventually(() => items.InstructionsFilter.ItemsCount == 3);
            string[] Shown() => Host.Run(() => items.InstructionsFilter.FilteredList.Select(i => i.Name).ToArray());
            // The first filter option is the instruction itself and the rest are tags. Picking the
            // instruction's entry removes the tag filter.
            Assert.Equal(new[] { "Using the torque wrench", "Tools", "Safety" }, items.FilterOptions.Select(f => f.Name));

            PickFromDropdown(page, "Tools");
            Assert.Equal(new[] { "Set the torque", "Store the wrench" }, Shown());
            Host.Run(() => items.InstructionsFilter.SearchText = "store");
            // The tag filter and the search text apply together, so "store" within Tools leaves
            // one item.
            Assert.Equal(new[] { "Store the wrench" }, Shown());
            PickFromDropdown(page, "Using the torque wrench");
            // Switching back to the instruction's entry drops the tag but keeps the search text.
            Assert.Equal(new[] { "Store the wrench" }, Shown());
            Host.Run(() => items.InstructionsFilter.SearchText = "");
            // Clearing the search after that shows all three items.
            Assert.Equal(3, Shown().Length);
        }

        [Fact]
        public void FromATaskTheInstructionOfItsTemplateOpensAsFromALinkWithoutMenuSearchOrDropdown()
        {
            // With a task as the parameter, TemplateId 3 decides which instruction is preselected.
            OpenInArea<InstructionsItemsViewModel>("Assembly line", new BasicTaskModel { TemplateId = 3, Name = "Inspect safety guard" });
            var page = Host.WaitFor<InstructionsItemsPage>();
            var items = (InstructionsItemsViewModel)page.BindingContext;
            Eventually(() => items.InstructionsFilter.ItemsCount == 2);

            Assert.Equal("Inspecting the safety guard", items.SelectedInstruction.Name);
            Assert.False(items.IsMenuVisible);
            // The search bar is not created at all, not merely hidden.
            Assert.Empty(Host.Run(() => Host.Descendants(page).OfType<ExtSearchBar>().ToList()));
            Tap(page, "Inspecting the safety guard");
            // Tapping the instruction's name, which otherwise opens the dropdown, leaves it
            // closed.
            Assert.False(items.IsDropdownOpen);
        }
    }
}
