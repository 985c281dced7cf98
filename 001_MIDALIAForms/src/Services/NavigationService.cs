/*
 * Maps each view model type to a tablet page and a phone page, and opens pages for the rest of the
 * app through INavigationService. Every call goes through CreatePageAsync, which builds the page
 * for the device's idiom, takes or resolves the view model, wires the page's appearing and
 * disappearing events to it, awaits its Init with the caller's parameter and only then sets it as
 * binding context. NavigateToAsync pushes that page on the current stack, SetRootAsync replaces
 * the main page with a new NavigationPage, and the pop methods walk back down the stack. All calls
 * act on Application.Current.MainPage as it is at the moment of the call.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System;
using Autofac;
using MIDALIA.Core.Interfaces;
using MIDALIA.Core.ViewModels.Actions;
using MIDALIA.Core.ViewModels.AllTasks;
using MIDALIA.Core.ViewModels.Assessments;
using MIDALIA.Core.ViewModels.Audits;
using MIDALIA.Core.ViewModels.Base;
using MIDALIA.Core.ViewModels.Checklists;
using MIDALIA.Core.ViewModels.Feed;
using MIDALIA.Core.ViewModels.Menu;
using MIDALIA.Core.ViewModels.Reports;
using MIDALIA.Core.ViewModels.Shared;
using MIDALIA.Core.ViewModels.Steps;
using MIDALIA.Core.ViewModels.Tasks.Editing;
using MIDALIA.Core.ViewModels.Tasks;
using MIDALIA.Core.ViewModels;
using MIDALIA.Forms.PhoneViews.Actions;
using MIDALIA.Forms.PhoneViews.Areas;
using MIDALIA.Forms.PhoneViews.Audits;
using MIDALIA.Forms.PhoneViews.Checklists;
using MIDALIA.Forms.PhoneViews.Login;
using MIDALIA.Forms.PhoneViews.Menu;
using MIDALIA.Forms.PhoneViews.Reports;
using MIDALIA.Forms.PhoneViews.Tasks;
using MIDALIA.Forms.Views.Actions;
using MIDALIA.Forms.Views.Assessments;
using MIDALIA.Forms.Views.Audits;
using MIDALIA.Forms.Views.Checklists;
using MIDALIA.Forms.Views.Feed;
using MIDALIA.Forms.Views.Instructions;
using MIDALIA.Forms.Views.Shared;
using MIDALIA.Forms.Views.Step;
using MIDALIA.Forms.Views.Tasks.Comments;
using MIDALIA.Forms.Views.Tasks;
using MIDALIA.Forms.Views;
using Xamarin.Forms;

namespace MIDALIA.Forms.Services
{
    /// <summary>
    /// Shows the page of a view model: the tablet page or the phone page by the device's idiom.
    /// </summary>
    public class NavigationService : INavigationService
    {
        /// <summary>
        /// Keys are view model types and values the page types to build; a view model with no entry
        /// here makes CreatePageAsync throw KeyNotFoundException. Where both entries name the same
        /// type, phone and tablet share one page.
        /// </summary>
        private static readonly Dictionary<Type, (Type Tablet, Type Phone)> Pages = new Dictionary<Type, (Type, Type)>
        {
            [typeof(LoginViewModel)] = (typeof(MobileLoginPage), typeof(MobileLoginPage)),
            [typeof(WorkAreaViewModel)] = (typeof(WorkAreaPage), typeof(MobileWorkAreaPage)),
            [typeof(ChecklistSignViewModel)] = (typeof(ChecklistSignPage), typeof(ChecklistSignPage)),
            [typeof(AuditSignViewModel)] = (typeof(AuditSignPage), typeof(AuditSignPage)),
            [typeof(ChecklistPdfViewModel)] = (typeof(ChecklistPdfPage), typeof(ChecklistPdfPage)),
            [typeof(ProfileViewModel)] = (typeof(ProfilePage), typeof(ProfilePage)),
            [typeof(ChangePassViewModel)] = (typeof(ChangePassPage), typeof(ChangePassPage)),
            [typeof(FeedViewModel)] = (typeof(FeedPage), typeof(FeedPage)),
            [typeof(TaskListViewModel)] = (typeof(TaskListPage), typeof(MobileTaskListPage)),
            [typeof(TaskSlideDetailViewModel)] = (typeof(TaskSlideDetailPage), typeof(TaskSlideDetailPage)),
            [typeof(TaskSlideViewModel)] = (typeof(MobileTaskSlidePage), typeof(MobileTaskSlidePage)),
            [typeof(TaskCommentEditViewModel)] = (typeof(TaskCommentEditPage), typeof(TaskCommentEditPage)),
            [typeof(StepsViewModel)] = (typeof(StepsPage), typeof(StepsPage)),
            [typeof(ItemsDetailViewModel)] = (typeof(ItemsDetailPage), typeof(ItemsDetailPage)),
            [typeof(InstructionsViewModel)] = (typeof(InstructionsPage), typeof(InstructionsPage)),
            [typeof(InstructionsItemsViewModel)] = (typeof(InstructionsItemsPage), typeof(InstructionsItemsPage)),
            [typeof(InstructionsSlideViewModel)] = (typeof(InstructionsSlidePage), typeof(InstructionsSlidePage)),
            [typeof(MenuViewModel)] = (typeof(MobileReportsPage), typeof(MobileMenuPage)),
            [typeof(ChecklistTemplatesViewModel)] = (typeof(ChecklistTemplatesPage), typeof(MoblieChecklistTemplatesPage)),
            [typeof(TaskViewModel)] = (typeof(MobileTasksOverviewPage), typeof(MobileTasksOverviewPage)),
            [typeof(AuditViewModel)] = (typeof(MobileAuditsPage), typeof(MobileAuditsPage)),
            [typeof(ActionViewModel)] = (typeof(ActionPage), typeof(MoblieActionsPage)),
            [typeof(ActionConversationViewModel)] = (typeof(MobileActionConversationPage), typeof(MobileActionConversationPage)),
            [typeof(ActionDetailViewModel)] = (typeof(ActionDetailPage), typeof(ActionDetailPage)),
            [typeof(ActionOpenActionsViewModel)] = (typeof(ActionOpenActionsPage), typeof(ActionOpenActionsPage)),
            [typeof(ActionTaskTemplateDetailViewModel)] = (typeof(ActionTaskTemplateDetailPage), typeof(ActionTaskTemplateDetailPage)),
            [typeof(ActionTaskTemplateFullDetailViewModel)] = (typeof(ActionTaskTemplateFullDetailPage), typeof(ActionTaskTemplateFullDetailPage)),
            [typeof(CompletedAuditViewModel)] = (typeof(CompletedAuditPage), typeof(CompletedAuditPage)),
            [typeof(IncompleteChecklistsViewModel)] = (typeof(IncompleteChecklistsPage), typeof(IncompleteChecklistsPage)),
            [typeof(AuditSlideViewModel)] = (typeof(AuditSlidePage), typeof(AuditSlidePage)),
            [typeof(AuditTaskTemplatesViewModel)] = (typeof(AuditTaskTemplatesPage), typeof(AuditTaskTemplatesPage)),
            [typeof(TaskTemplatesViewModel)] = (typeof(TaskTemplatesPage), typeof(MobileChecklistTaskTemplatesPage)),
            [typeof(AssessmentInstructionItemsViewModel)] = (typeof(AssessmentsInstructionItemsPage), typeof(AssessmentsInstructionItemsPage)),
            [typeof(AssessmentsSlideViewModel)] = (typeof(AssessmentsSlidePage), typeof(AssessmentsSlidePage)),
            [typeof(AssessmentSignViewModel)] = (typeof(AssessmentSignPage), typeof(AssessmentSignPage)),
            [typeof(CompletedAssessmentsViewModel)] = (typeof(CompletedAssessmentsPage), typeof(CompletedAssessmentsPage)),
            [typeof(ReportPageViewModel)] = (typeof(ReportPage), typeof(ReportPage)),
            [typeof(ChecklistReportViewModel)] = (typeof(ChecklistReportPage), typeof(ChecklistReportPage)),
            [typeof(ActionReportViewModel)] = (typeof(ActionReportPage), typeof(ActionReportPage)),
            [typeof(ActionReportActionsViewModel)] = (typeof(ActionReportActionsPage), typeof(ActionReportActionsPage)),
            [typeof(EditTaskViewModel)] = (typeof(EditTaskPage), typeof(EditTaskPage)),
            [typeof(AllTasksViewModel)] = (typeof(AllTasksPage), typeof(AllTasksPage)),
            [typeof(AllTasksSlideViewModel)] = (typeof(AllTasksSlidePage), typeof(AllTasksSlidePage)),
            [typeof(HomeViewModel)] = (typeof(TaskReportPage), typeof(TaskReportPage)),
            [typeof(ActionNewViewModel)] = (typeof(ActionNewPage), typeof(ActionNewPage)),
            [typeof(TaskInfoViewModel)] = (typeof(TaskInfoPage), typeof(TaskInfoPage)),
            [typeof(VideoPlayerViewModel)] = (typeof(VideoPlayerPage), typeof(VideoPlayerPage)),
        };

        /// <summary>
        /// Read on each use, so after SetRootAsync replaces the main page, later calls act on the
        /// new NavigationPage's stack; a main page must be set before any call.
        /// </summary>
        private static INavigation Navigation => Application.Current.MainPage.Navigation;

        /// <summary>
        /// The page is built and its view model's Init awaited before the push starts, so a slow
        /// Init delays the transition instead of showing an empty page.
        /// </summary>
        public async Task NavigateToAsync<TViewModel>(object parameter = null) where TViewModel : BaseViewModel =>
            await Navigation.PushAsync(await CreatePageAsync(typeof(TViewModel), parameter));

        /// <summary>
        /// Replacing MainPage drops the whole old stack; the new page is the root of a fresh
        /// NavigationPage with no page below it.
        /// </summary>
        public async Task SetRootAsync<TViewModel>(object parameter = null) where TViewModel : BaseViewModel =>
            Application.Current.MainPage = new NavigationPage(await CreatePageAsync(typeof(TViewModel), parameter));

        /// <summary>
        /// Returns the platform navigation's own task unawaited, so its result or failure reaches
        /// the caller unchanged.
        /// </summary>
        public Task PopAsync() => Navigation.PopAsync();

        /// <summary>
        /// Pops until no page above the root has a TViewModel context, the TViewModel page
        /// included: for a stack Root, A (TViewModel), B, C it pops C, then B, then A, leaving
        /// Root.
        /// </summary>
        public async Task PopToOpenerAsync<TViewModel>() where TViewModel : BaseViewModel
        {
            // Skip(1) leaves the root page out, so a root bound to TViewModel is never popped; the
            // stack is checked again after each pop, and with no match the loop never runs.
            while (Navigation.NavigationStack.Skip(1).Any(page => page.BindingContext is TViewModel))
                await Navigation.PopAsync();
        }

        private static async Task<Page> CreatePageAsync(Type viewModelType, object parameter)
        {
            // Throws KeyNotFoundException for a view model type that has no entry in Pages.
            var pages = Pages[viewModelType];
            // Every idiom other than Tablet, desktop included, gets the phone page; Activator
            // needs the page type to have a public parameterless constructor.
            var page = (Page)Activator.CreateInstance(Device.Idiom == TargetIdiom.Tablet ? pages.Tablet : pages.Phone);
            // A page that makes its own view model (EditTaskPage) keeps it.
            var viewModel = viewModelType.IsInstanceOfType(page.BindingContext) ? (BaseViewModel)page.BindingContext : (BaseViewModel)MIDALIA.Core.App.Container.Resolve(viewModelType);
            // These subscriptions are never removed, so the page keeps its view model referenced
            // for as long as the page itself lives.
            page.Appearing += viewModel.OnAppearing;
            page.Disappearing += viewModel.OnDisappearing;
            // Pages read what Init loads once, when their context is set (TaskInfoPage's properties).
            await viewModel.Init(parameter);
            // If Init throws, this line is never reached and the page is neither pushed nor set as
            // root, though the appearing handlers above stay attached to it.
            page.BindingContext = viewModel;
            return page;
        }
    }
}
