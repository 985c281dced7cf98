using MIDALIA.Core.Interfaces.Utils;
using Xamarin.Forms;

namespace MIDALIA.Forms.Views
{
    public partial class ChecklistReportPage : ContentPage, IViewResizer
    {
		public DataTemplate LoadDataTemplate ()
		{
			return new DataTemplate (() =>
			{
				var label = new Label
				{
					FontSize = Device.GetNamedSize (NamedSize.Title, typeof(Label)),
					TextColor = Color.Black,
					VerticalOptions = LayoutOptions.CenterAndExpand,
					VerticalTextAlignment = TextAlignment.Center
				};
				// Page resources are checked before application resources, and a missing key
				// leaves the platform default font rather than failing.
				if (TryFindResource ("RobotoLight", out var fontFamily))
					label.FontFamily = (string)fontFamily;
				label.SetBinding (Label.TextProperty, "Name");

				var grid = new Grid
				{
					Padding = new Thickness (10.0, 6.0, 0.0, 6.0),
					RowSpacing = 1.0,
					VerticalOptions = LayoutOptions.Center,
					Children = { label }
				};
				// Sets the column on the grid itself, not on the label; it only takes effect if
				// the cell's parent lays children out in a grid, so the label is placed by the
				// grid's default single cell.
				Grid.SetColumn (grid, 1);

				return new ViewCell { View = grid };
			});
		}

		private bool TryFindResource (string key, out object value)
		{
			if (Resources != null && Resources.TryGetValue (key, out value))
				return true;

			// Reset here because a failed page lookup may leave value set, and the method must
			// report null whenever it returns false.
			value = null;
			var appResources = Application.Current?.Resources;
			return appResources != null && appResources.TryGetValue (key, out value);
		}
	}
}
