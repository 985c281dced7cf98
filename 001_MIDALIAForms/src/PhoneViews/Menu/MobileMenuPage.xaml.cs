/*
 * Shows the menu as tabs, resolving the menu view model from the container, selecting the child
 * whose TabIndex matches the model's, and binding to it. Each tab change hides the status bar;
 * picking the home tab runs the model's home navigation command, while any other tab's index is
 * stored in Settings.TabIndex, which OnAppearing reads to leave the home tab when the page shows
 * again.
 */
using Autofac;
using MIDALIA.Api;
using MIDALIA.Api.Models;
using MIDALIA.Core;
using MIDALIA.Core.Classes;
using MIDALIA.Core.Interfaces.Utils;
using MIDALIA.Core.ViewModels;
using MIDALIA.Core.ViewModels.Menu;
using MIDALIA.Forms.PhoneViews.Actions;
using MIDALIA.Forms.PhoneViews.Audits;
using MIDALIA.Forms.PhoneViews.Checklists;
using MIDALIA.Forms.PhoneViews.Tasks;
using System;
using System.Linq;
using Xamarin.Forms;
using MIDALIA.Forms.Classes;
using Syncfusion.XForms.PopupLayout;
using MIDALIA.Forms.PhoneViews.Reports;

namespace MIDALIA.Forms.PhoneViews.Menu
{
    public partial class MobileMenuPage : TabbedPage
	{
        private MenuViewModel menu;

        public MobileMenuPage()
		{
			InitializeComponent();

            using (var scope = MIDALIA.Core.App.Container.BeginLifetimeScope())
            {
                var menu = scope.Resolve<MenuViewModel>();
                this.menu = menu;

                // If no child has a matching TabIndex, SelectedItem is left untouched and the tab
                // page's default selection stays.
                var selectedPage = Children.Where(x => x.TabIndex == menu.TabIndex).FirstOrDefault();
                if (selectedPage != null)
                {
                    SelectedItem = selectedPage;
                }

                BindingContext = menu;
            }
        }

        /// <summary>
        /// Back from the home page, the kept tab shows again, not the home tab's empty page.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            if (CurrentPage?.TabIndex == (int)Tab.HOME)
                CurrentPage = Children.First(x => x.TabIndex == Settings.TabIndex);
        }

        private void TabbedPage_CurrentPageChanged(object sender, EventArgs e)
        {
            var service = DependencyService.Get<IStatusBarService>();
            service.HideStatusBar();

            // If the sender is not this page type, actions is null and neither branch below runs.
            var myTabbedPage = sender as MobileMenuPage;
            var actions = myTabbedPage?.CurrentPage;

            if (actions?.TabIndex == (int)Tab.HOME) // press home
            {
                menu?.NavigateToHomeCommand?.Execute((int)Tab.HOME);
            }
            else if (actions != null)
            {
                // Stored so that OnAppearing can bring this tab back after returning from home.
                Settings.TabIndex = actions.TabIndex;
            }
        }
    }
}
