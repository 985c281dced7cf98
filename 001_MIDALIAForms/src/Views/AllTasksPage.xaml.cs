/*
 * Builds the task page's two list row templates in code and stores them as page resources before
 * the XAML loads. Task rows bind to the page itself rather than to their item, so they read the
 * page's navigation flag and its view model's command. Calling RecalculateViewElementsPositions
 * turns navigation off, and every bound row picks this up through change notification.
 */
using MIDALIA.Core.Interfaces;
using MIDALIA.Core.Interfaces.Utils;
using MIDALIA.Core.ViewModels.Tasks;
using MIDALIA.Forms.Controls;
using Syncfusion.ListView.XForms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Autofac;
using MIDALIA.Core.ViewModels.AllTasks;
using Syncfusion.SfPullToRefresh.XForms;
using MIDALIA.Core.ViewModels;
using MIDALIA.Core.Models.Areas;
using Syncfusion.Licensing;
using MIDALIA.Forms.Controls.ViewCells;

namespace MIDALIA.Forms.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class AllTasksPage : ContentPage, IViewResizer
	{
		private bool isNavigationEnabled = true;

		/// <summary>
		/// Starts true so a new page allows navigation; the rows bound to it follow each change.
		/// </summary>
		public bool IsNavigationEnabled
		{
			get => isNavigationEnabled;
			set
			{
				isNavigationEnabled = value;
				// With no argument, the raised name is the caller, IsNavigationEnabled, which the
				// row bindings watch; it fires even when the value is unchanged.
				OnPropertyChanged();
			}
		}

		/// <summary>
		/// Parameterless constructor.
		/// </summary>
		public AllTasksPage()
		{
			SyncfusionLicenseProvider.RegisterLicense("YOUR-SYNCFUSION-LICENSE-KEY");
			// The XAML's lists take these row templates as static resources.
			Resources = new ResourceDictionary
			{
				["WorkAreaFilterTemplate"] = new DataTemplate(LoadWorkAreaFilterTemplate),
				["TaskItemTemplate"] = new DataTemplate(LoadTaskItemTemplate)
			};
			// Builds the XAML-named controls, so it must run before anything can use them.
			InitializeComponent();
		}

		/// <summary>
		/// Only ever turns navigation off; nothing in this page turns it back on.
		/// </summary>
		public void RecalculateViewElementsPositions()
		{
			IsNavigationEnabled = false;
		}

        #region [ WorkAreaFilterTemplate ]
        /// <summary>
        /// The DataTemplate calls this once per row, so each work area gets its own name label
        /// followed by an arrow label.
        /// </summary>
        object LoadWorkAreaFilterTemplate()
        {
            #region StackLayout Construction
            var StackLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
            };

            #region Area Label
            // Both font lookups throw if the resource key is missing or is not a
            // string.
            var AreaLabel = new Label
            {
                FontFamily = (string)Application.Current.Resources["RobotoLight"],
                Padding = new Thickness(0),
                HorizontalOptions = LayoutOptions.StartAndExpand,
            };
            // The Name path resolves against each row's own item, not the page.
            AreaLabel.SetBinding(Label.TextProperty, new Binding(nameof(BasicWorkAreaModel.Name), BindingMode.OneWay));
            AreaLabel.SetValue(Label.TextColorProperty, Color.Black);
            AreaLabel.VerticalOptions = LayoutOptions.CenterAndExpand;
            AreaLabel.VerticalTextAlignment = TextAlignment.Center;
            StackLayout.Children.Add(AreaLabel);
            #endregion

            #region Dropdown Arrow

            // The arrow's glyph comes from the MaterialFontFamily resource font, so the label only
            // renders correctly when that font is loaded.
            var DropdownArrow = new Label
            {
                Margin = new Thickness(0, 0, 10, 0),
                FontFamily = (string)Application.Current.Resources["MaterialFontFamily"],
                FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
                HorizontalOptions = LayoutOptions.End,
                Text = "\uE5CA",
                TextColor = Color.White,
                VerticalOptions = LayoutOptions.Center
            };

            StackLayout.Children.Add(DropdownArrow);
            #endregion

            #endregion
            return StackLayout;
        }
        #endregion [ WorkAreaFilterTemplate ]

		private object LoadTaskItemTemplate()
		{
			var cell = new AllTaskTemplateViewCell();
			// Setting source to this makes the binding read the page instead of the row's item, so
			// all rows share one flag.
			cell.SetBinding(AllTaskTemplateViewCell.IsNavigationEnabledProperty, new Binding("IsNavigationEnabled", source: this));
			// The path goes through the page's BindingContext, so the command changes whenever the
			// page's view model is replaced.
			cell.SetBinding(AllTaskTemplateViewCell.NavigateToAllTasksSlideCommandProperty, new Binding("BindingContext.NavigateToAllTasksSlideCommand", source: this));
			return cell;
		}
	}
}
