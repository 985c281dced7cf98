/*
 * Phone page for reports: a tap handler resolves the navigation service from the shared Autofac
 * container and navigates to the report view model.
 */
using System;
using Autofac;
using MIDALIA.Core.Interfaces;
using MIDALIA.Core.ViewModels.Reports;
using Xamarin.Forms;

namespace MIDALIA.Forms.PhoneViews.Reports
{
    public partial class MobileReportsPage : ContentPage
    {
        public MobileReportsPage()
        {
            // Builds the controls declared in the page's XAML; it must run before the page is
            // shown.
            InitializeComponent();
        }

        /// <summary>
        /// The menu's report entry opens the report dashboard.
        /// </summary>
        private async void OnReportsTapped(object sender, EventArgs e) =>
            await MIDALIA.Core.App.Container.Resolve<INavigationService>().NavigateToAsync<ReportPageViewModel>();
    }
}
