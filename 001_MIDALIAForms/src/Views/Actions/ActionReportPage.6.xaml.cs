using MIDALIA.Core.Interfaces.Utils;
using System.Collections.Generic;
using Xamarin.Forms;

namespace MIDALIA.Forms.Views.Actions
{
	public partial class ActionReportPage : ContentPage, IViewResizer
	{
		private sealed class NameCellTemplate
		{
			/// <summary>
			/// Each call builds a fresh cell and its views.
			/// </summary>
			internal object LoadDataTemplate()
			{
				var grid = new Grid
				{
					Padding = new Thickness(10, 6, 0, 6),
					RowSpacing = 1,
					VerticalOptions = LayoutOptions.Center
				};
				// The attached column takes effect only when this grid is placed in a parent Grid;
				// as the ViewCell's root view it has no parent grid, so the setting does nothing
				// there.
				Grid.SetColumn(grid, 1);

				var label = new Label
				{
					FontSize = Device.GetNamedSize(NamedSize.Title, typeof(Label)),
					HorizontalOptions = LayoutOptions.Start,
					StyleClass = new List<string> { "light" },
					TextColor = Color.Black,
					VerticalOptions = LayoutOptions.CenterAndExpand,
					VerticalTextAlignment = TextAlignment.Center
				};
				// The binding path is resolved against each row's BindingContext, so list items
				// need a Name property.
				label.SetBinding(Label.TextProperty, "Name");

				grid.Children.Add(label);

				return new ViewCell { View = grid };
			}
		}
	}
}
