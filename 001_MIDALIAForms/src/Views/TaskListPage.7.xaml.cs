using MIDALIA.Api.Models.Enumerations;
using MIDALIA.Core.Enums;
using MIDALIA.Core.Interfaces.Utils;
using MIDALIA.Core.Models.Tasks;
using MIDALIA.Core.ViewModels;
using MIDALIA.Forms.Abstracts;
using MIDALIA.Forms.Controls.ViewCells;
using MIDALIA.Forms.Helpers;
using MIDALIA.Forms.Views.Tasks.TaskViews;
using MIDALIA.Forms.Views.Tasks.EditTask;
using Syncfusion.XForms.PopupLayout;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MIDALIA.Core.Models.Actions;
using Syncfusion.ListView.XForms;
using Syncfusion.SfPullToRefresh.XForms;

namespace MIDALIA.Forms.Views
{
    public partial class TaskListPage : ContentPage, IViewResizer
    {
        #region MyRegion
        #endregion
       
        #region Properties
        #endregion

        private DataTemplate CreateFilterItemTemplate()
        {
            // The factory runs once for each cell the list creates, so every row gets its own
            // label and grid.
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
                nameLabel.SetBinding(Label.TextProperty, nameof(FilterModel.Name));

                var grid = new Grid
                {
                    RowSpacing = 1,
                    Padding = new Thickness(0, 0, 10, 15),
                    VerticalOptions = LayoutOptions.Center
                };
                // The grid is placed in column 1, which only matters if the cell's parent is
                // itself a Grid.
                Grid.SetColumn(grid, 1);
                grid.Children.Add(nameLabel);

                return new ViewCell { View = grid };
            });
        }

        /// <summary>
        /// Looks up a resource by key, first in this page's own dictionary and then in the
        /// application's, so a page-level entry overrides an app-level one with the same key.
        /// Returns null when neither holds the key.
        /// </summary>
        private object LookupStaticResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;

            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;

            return null;
        }
    }
}
