/*
 * Code-behind for a Xamarin.Forms page that hides the navigation bar and keeps two list views'
 * content starting below a filter control. On resize, ExecuteOnResizing copies the filter's
 * current height into a blank header on both lists. RecalculateViewElementsPositions removes the
 * filter's padding and centers it. The filter-item cell template gets its font by checking page
 * resources before application resources.
 */
using MIDALIA.Core.Interfaces.Utils;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Color = Xamarin.Forms.Color;
using Label = Xamarin.Forms.Label;
using Application = Xamarin.Forms.Application;
using MIDALIA.Core.Models.Actions;

namespace MIDALIA.Forms.Views
{
    /// <summary>
    /// The TaskList App Page.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TaskListPage : ContentPage, IViewResizer
    {
        public TaskListPage()
        {
            InitializeComponent();

            NavigationPage.SetHasNavigationBar(this, false);
            NavigationPage.SetHasBackButton(this, true);
        }

        public void RecalculateViewElementsPositions()
        {
            FilterControl.Padding = new Thickness(0);
            FilterControl.VerticalOptions = LayoutOptions.CenterAndExpand;
        }

        #region IViewResizer

        public void ExecuteOnResizing()
        {
            UpdateSize();
        }
        #endregion

        #region Private methods

        private void UpdateSize()
        {
            // Height is -1 until the control has been laid out, so this check skips the update
            // until a real size exists.
            if (FilterControl.Height >= 0)
            {
                // The lambda reads FilterControl.Height when a header is created, not at
                // assignment. A 56-unit filter therefore yields a 56-unit empty spacer at the top
                // of each list.
                linearListView.HeaderTemplate = new DataTemplate(() => { return new ContentView() { HeightRequest = FilterControl.Height }; });
                gridListView.HeaderTemplate = new DataTemplate(() => { return new ContentView() { HeightRequest = FilterControl.Height }; });
            }
        }
        #endregion

        #region MyRegion
        #endregion
       
        #region Properties
        #endregion

        private DataTemplate CreateFilterItemTemplate()
        {
            return new DataTemplate(() =>
            {
                var nameLabel = new Label
                {
                    VerticalTextAlignment = TextAlignment.Center,
                    TextColor = Color.Black,
                    FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    FontFamily = LookupStaticResource("RobotoLight") as string
                };
                // The path is resolved against each cell's BindingContext, so the bound items need
                // a Name property.
                nameLabel.SetBinding(Label.TextProperty, nameof(FilterModel.Name));

                var grid = new Grid
                {
                    RowSpacing = 1,
                    Padding = new Thickness(0, 0, 10, 15),
                    VerticalOptions = LayoutOptions.Center
                };
                Grid.SetColumn(grid, 1);
                grid.Children.Add(nameLabel);

                return new ViewCell { View = grid };
            });
        }

        private object LookupStaticResource(string key)
        {
            // Page resources win: a key defined both here and in the application returns the
            // page's value.
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;

            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;

            // Returning null here makes the caller's "as string" give a null FontFamily, so the
            // label uses the default font.
            return null;
        }
    }
}
