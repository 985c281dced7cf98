/*
 * Builds the page's controls in code rather than XAML, with every value coming from bindings to
 * the binding context. A header row holds a back button bound to CancelCommand and a bound title.
 * The content row stacks an empty-state view, a pull-to-refresh list of action cards and a
 * translucent busy overlay. HasItems shows the list when true and, through the reverse converter,
 * the empty view when false.
 */
#nullable disable

using MIDALIA.Api;
using MIDALIA.Api.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Collections.Generic;
using MIDALIA.Core.Models.Actions;
using MIDALIA.Core.ViewModels;
using MIDALIA.Forms.Classes;
using MIDALIA.Forms.Controls.Buttons;
using Syncfusion.ListView.XForms;
using Syncfusion.SfBusyIndicator.XForms;
using Syncfusion.SfPullToRefresh.XForms;

namespace MIDALIA.Forms.Views.Actions
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ActionReportActionsPage : ContentPage
    {
        private ContentPage Page;
        private SfPullToRefresh pullToRefresh;
        private SfBusyIndicator busyindicator;

        public ActionReportActionsPage()
        {
            InitializeComponent();
        }

		private void InitializeComponent()
		{
			Page = this;
			pullToRefresh = new SfPullToRefresh();
			busyindicator = new SfBusyIndicator();

			SetValue(Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.UseSafeAreaProperty, true);
			NavigationPage.SetHasNavigationBar(this, false);
			NavigationPage.SetHasBackButton(this, true);

			var rootGrid = new Grid
			{
				StyleClass = new List<string> { "bg-lightgrey" },
				VerticalOptions = LayoutOptions.FillAndExpand,
				HorizontalOptions = LayoutOptions.FillAndExpand
			};
			rootGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(0.127, GridUnitType.Star) });
			rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

			var headerGrid = new Grid
			{
				StyleClass = new List<string> { "header", "bg-white", "m-0", "pr-15" },
				RowSpacing = 0.0,
				ColumnSpacing = 0.0
			};
			Grid.SetRow(headerGrid, 0);
			headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(120) });
			headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
			headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(120) });

			var backButtonLayout = new StackLayout
			{
				StyleClass = new List<string> { "column0" },
				VerticalOptions = LayoutOptions.CenterAndExpand
			};
			Grid.SetColumn(backButtonLayout, 0);

			var backButton = new BackButton
			{
				VerticalOptions = LayoutOptions.CenterAndExpand
			};
			backButton.SetBinding(Button.CommandProperty, new Binding("BindingContext.CancelCommand", source: this));
			backButtonLayout.Children.Add(backButton);
			headerGrid.Children.Add(backButtonLayout);

			var titleLabel = new Label
			{
				VerticalOptions = LayoutOptions.Center,
				FontFamily = (string)Application.Current.Resources["RobotoLight"],
				FontSize = 21
			};
			Grid.SetColumn(titleLabel, 1);
			titleLabel.SetBinding(Label.TextProperty, nameof(ActionReportActionsViewModel.ReportActionTitle));
			headerGrid.Children.Add(titleLabel);

			var headerRightLayout = new StackLayout
			{
				StyleClass = new List<string> { "column2", "custom" },
				VerticalOptions = LayoutOptions.CenterAndExpand,
				HorizontalOptions = LayoutOptions.EndAndExpand,
				Orientation = StackOrientation.Horizontal
			};
			Grid.SetColumn(headerRightLayout, 2);
			headerGrid.Children.Add(headerRightLayout);
			rootGrid.Children.Add(headerGrid);

			var contentGrid = new Grid();
			Grid.SetRow(contentGrid, 1);

			var emptyStateGrid = new Grid();
			emptyStateGrid.SetBinding(VisualElement.IsVisibleProperty, new Binding(nameof(ActionReportActionsViewModel.HasItems), converter: (IValueConverter)Application.Current.Resources["ReverseBooleanConverter"]));

			emptyStateGrid.Children.Add(new Controls.EmptyView());
			contentGrid.Children.Add(emptyStateGrid);

			pullToRefresh.SetBinding(SfPullToRefresh.IsRefreshingProperty, nameof(ActionReportActionsViewModel.IsRefreshing));
			pullToRefresh.SetValue(SfPullToRefresh.PullingThresholdProperty, 100.0);
			pullToRefresh.VerticalOptions = LayoutOptions.FillAndExpand;
			pullToRefresh.SetValue(SfPullToRefresh.RefreshContentHeightProperty, 30.0);
			pullToRefresh.SetValue(SfPullToRefresh.RefreshContentThresholdProperty, 30.0);
			pullToRefresh.SetValue(SfPullToRefresh.RefreshContentWidthProperty, 30.0);
			pullToRefresh.SetBinding(SfPullToRefresh.RefreshCommandProperty, nameof(ActionReportActionsViewModel.RefreshCommand));

			var listView = new SfListView();
			listView.SetValue(SfListView.ItemSizeProperty, 110.0);
			listView.SetValue(SfListView.ItemSpacingProperty, new Thickness(10.0));
			listView.SetValue(Xamarin.Forms.Layout.PaddingProperty, new Thickness(10.0));
			listView.SetValue(SfListView.ListViewCachingStrategyProperty, Syncfusion.ListView.XForms.ListViewCachingStrategy.RecycleTemplate);
			listView.SetBinding(SfListView.ItemsSourceProperty, nameof(ActionReportActionsViewModel.Actions));
			listView.SetBinding(VisualElement.IsVisibleProperty, nameof(ActionReportActionsViewModel.HasItems));
			listView.SetBinding(SfListView.TapCommandProperty, new Binding(nameof(ActionReportActionsViewModel.NavigateToConversationCommand), BindingMode.OneWay));

			var actionTemplate = new DataTemplate();
			var actionTemplateLoader = new ActionItemTemplate
			{
				parentValues = new object[] { actionTemplate, listView, pullToRefresh, contentGrid, rootGrid, this },
				root = this
			};
			((Xamarin.Forms.Internals.IDataTemplate)actionTemplate).LoadTemplate = actionTemplateLoader.LoadDataTemplate;
			listView.SetValue(SfListView.ItemTemplateProperty, actionTemplate);

			pullToRefresh.SetValue(SfPullToRefresh.PullableContentProperty, listView);
			contentGrid.Children.Add(pullToRefresh);

			var busyGrid = new Grid();
			Grid.SetRow(busyGrid, 0);
			busyGrid.SetBinding(VisualElement.IsVisibleProperty, nameof(ActionReportActionsViewModel.IsBusy));

			var busyOverlay = new Grid
			{
				BackgroundColor = (Color)Application.Current.Resources["DarkGreyColor"],
				Opacity = 0.2
			};
			busyGrid.Children.Add(busyOverlay);

			busyindicator.SetValue(SfBusyIndicator.AnimationTypeProperty, AnimationTypes.Cupertino);
			busyindicator.SetValue(SfBusyIndicator.ViewBoxWidthProperty, 150);
			busyindicator.SetValue(SfBusyIndicator.ViewBoxHeightProperty, 150);
			busyindicator.TextColor = (Color)Application.Current.Resources["DarkGreyColor"];
			busyindicator.SetBinding(SfBusyIndicator.IsBusyProperty, nameof(ActionReportActionsViewModel.IsBusy));
			busyGrid.Children.Add(busyindicator);

			contentGrid.Children.Add(busyGrid);
			rootGrid.Children.Add(contentGrid);

			Content = rootGrid;
		}

		/// <summary>
		/// An action's card: its description, who made it and its due date.
		/// </summary>
		private sealed class ActionItemTemplate
		{
			internal object[] parentValues;
			internal ActionReportActionsPage root;

			/// <summary>
			/// Runs once for each card the list creates, so the labels bind to the item.
			/// </summary>
			internal object LoadDataTemplate()
			{
				var description = new Label { FontFamily = (string)Application.Current.Resources["RobotoRegular"], FontSize = 18 };
				description.SetBinding(Label.TextProperty, nameof(BasicActionsModel.Description));
				var createdBy = new Label { TextColor = (Color)Application.Current.Resources["DarkGreyColor"] };
				createdBy.SetBinding(Label.TextProperty, nameof(BasicActionsModel.CreatedBy));
				var dueDate = new Label { TextColor = (Color)Application.Current.Resources["DarkGreyColor"] };
				// The "d" format prints the due date as a short date in the current culture.
				dueDate.SetBinding(Label.TextProperty, new Binding(nameof(BasicActionsModel.DueDate), stringFormat: "{0:d}"));
				return new StackLayout { StyleClass = new List<string> { "bg-white" }, Padding = 10, Children = { description, createdBy, dueDate } };
			}
		}
    }
}
