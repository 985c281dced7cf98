using MIDALIA.Core.Interfaces.Utils;

namespace MIDALIA.Forms.Views
{
    public partial class ChecklistReportPage : Xamarin.Forms.ContentPage, IViewResizer
	{
		private sealed partial class SectionTemplateLoader
		{
			#region DataTemplate

			/// <summary>
			/// Builds one section row in code: a star-width column for the name over its progress
			/// bar, a fixed 50-unit column for the count, and a 1-unit row beneath for the content
			/// area. Returns a fresh tree on each call so rows share no views.
			/// </summary>
			internal object LoadDataTemplate()
			{
				var percentToGridLengthConverter = (Xamarin.Forms.IValueConverter)GetResource("PercentToGridLengthConverter");
				var pageSource = new Xamarin.Forms.RelativeBindingSource(Xamarin.Forms.RelativeBindingSourceMode.FindAncestor, typeof(ChecklistReportPage));

				var SectionTemplate_Root = new Xamarin.Forms.Grid
				{
					ColumnSpacing = 0,
					RowSpacing = 0
				};
				// Headless grids are only for layout and draw nothing; setting a background or
				// gesture on them would not show, so colour is set on the inner child views
				// instead.
				Xamarin.Forms.CompressedLayout.SetIsHeadless(SectionTemplate_Root, true);
				SectionTemplate_Root.RowDefinitions.Add(new Xamarin.Forms.RowDefinition { Height = new Xamarin.Forms.GridLength(1, Xamarin.Forms.GridUnitType.Star) });
				SectionTemplate_Root.RowDefinitions.Add(new Xamarin.Forms.RowDefinition { Height = new Xamarin.Forms.GridLength(1) });
				SectionTemplate_Root.ColumnDefinitions.Add(new Xamarin.Forms.ColumnDefinition { Width = new Xamarin.Forms.GridLength(1, Xamarin.Forms.GridUnitType.Star) });
				SectionTemplate_Root.ColumnDefinitions.Add(new Xamarin.Forms.ColumnDefinition { Width = new Xamarin.Forms.GridLength(50) });

				var SectionTemplate_Header = new Xamarin.Forms.Grid();
				Xamarin.Forms.CompressedLayout.SetIsHeadless(SectionTemplate_Header, true);

				// The right padding keeps the bar 10 units clear of the count column; top and
				// bottom padding make the bar thinner than the name label.
				var SectionTemplate_ProgressBorder = new Xamarin.Forms.Grid
				{
					Padding = new Xamarin.Forms.Thickness(0, 3, 10, 3)
				};
				Xamarin.Forms.CompressedLayout.SetIsHeadless(SectionTemplate_ProgressBorder, true);

				var SectionTemplate_ProgressIndicatorColumn = new Xamarin.Forms.ColumnDefinition();
				// Both columns bind the same percentage; the converter parameter "False" on the
				// second presumably yields the remainder, so the two widths together fill the bar.
				SectionTemplate_ProgressIndicatorColumn.SetBinding(Xamarin.Forms.ColumnDefinition.WidthProperty, new Xamarin.Forms.Binding("CalculatedPercentage", converter: percentToGridLengthConverter));
				SectionTemplate_ProgressBorder.ColumnDefinitions.Add(SectionTemplate_ProgressIndicatorColumn);

				var SectionTemplate_ProgressIndicatorColumn_1 = new Xamarin.Forms.ColumnDefinition();
				SectionTemplate_ProgressIndicatorColumn_1.SetBinding(Xamarin.Forms.ColumnDefinition.WidthProperty, new Xamarin.Forms.Binding("CalculatedPercentage", converter: percentToGridLengthConverter, converterParameter: "False"));
				SectionTemplate_ProgressBorder.ColumnDefinitions.Add(SectionTemplate_ProgressIndicatorColumn_1);

				var SectionTemplate_ProgressIndicatorView = new Xamarin.Forms.Grid();
				// Colour and opacity bind to the page's own BindingContext, found by walking up to
				// the ChecklistReportPage ancestor, so every row reflects the one task status
				// rather than a per-section value.
				SectionTemplate_ProgressIndicatorView.SetBinding(Xamarin.Forms.VisualElement.BackgroundColorProperty, new Xamarin.Forms.Binding("BindingContext.TaskStatus", converter: (Xamarin.Forms.IValueConverter)GetResource("StatusToColorConverter"), source: pageSource));
				SectionTemplate_ProgressIndicatorView.SetBinding(Xamarin.Forms.VisualElement.OpacityProperty, new Xamarin.Forms.Binding("BindingContext.TaskStatus", converter: (Xamarin.Forms.IValueConverter)GetResource("StatusToOpacityConverter"), source: pageSource));
				SectionTemplate_ProgressBorder.Children.Add(SectionTemplate_ProgressIndicatorView);
				SectionTemplate_Header.Children.Add(SectionTemplate_ProgressBorder);

				var SectionTemplate_NameLabel = new Xamarin.Forms.Label
				{
					Padding = new Xamarin.Forms.Thickness(10, 0, 0, 0),
					FontSize = 12,
					HorizontalOptions = Xamarin.Forms.LayoutOptions.Start,
					VerticalOptions = Xamarin.Forms.LayoutOptions.Center
				};
				// The name label shares the header cell with the progress grid and is added after
				// it, so it draws on top of the bar.
				Xamarin.Forms.Grid.SetRow(SectionTemplate_NameLabel, 0);
				SectionTemplate_NameLabel.SetDynamicResource(Xamarin.Forms.Label.FontFamilyProperty, "RobotoRegular");
				SectionTemplate_NameLabel.SetBinding(Xamarin.Forms.Label.TextProperty, "Name");
				SectionTemplate_NameLabel.SetDynamicResource(Xamarin.Forms.Label.TextColorProperty, "DarkerGreyColor");
				SectionTemplate_Header.Children.Add(SectionTemplate_NameLabel);
				SectionTemplate_Root.Children.Add(SectionTemplate_Header);

				var SectionTemplate_CountLabel = new Xamarin.Forms.Label
				{
					FontSize = Xamarin.Forms.Device.GetNamedSize(Xamarin.Forms.NamedSize.Medium, typeof(Xamarin.Forms.Label)),
					HorizontalOptions = Xamarin.Forms.LayoutOptions.Center,
					VerticalOptions = Xamarin.Forms.LayoutOptions.Center
				};
				Xamarin.Forms.Grid.SetRow(SectionTemplate_CountLabel, 0);
				Xamarin.Forms.Grid.SetColumn(SectionTemplate_CountLabel, 1);
				SectionTemplate_CountLabel.SetDynamicResource(Xamarin.Forms.Label.FontFamilyProperty, "RobotoRegular");
				SectionTemplate_CountLabel.SetBinding(Xamarin.Forms.Label.TextProperty, "CountNr");
				SectionTemplate_CountLabel.SetDynamicResource(Xamarin.Forms.Label.TextColorProperty, "RedColor");
				SectionTemplate_Root.Children.Add(SectionTemplate_CountLabel);

				var SectionTemplate_ContentWrapper = new Xamarin.Forms.Grid();
				Xamarin.Forms.Grid.SetRow(SectionTemplate_ContentWrapper, 1);
				Xamarin.Forms.Grid.SetColumnSpan(SectionTemplate_ContentWrapper, 2);
				SectionTemplate_ContentWrapper.SetDynamicResource(Xamarin.Forms.VisualElement.BackgroundColorProperty, "BackgroundColor");
				SectionTemplate_Root.Children.Add(SectionTemplate_ContentWrapper);

				return SectionTemplate_Root;
			}

			/// <summary>
			/// Looks up application-level resources only; a missing key throws, so each converter
			/// key must be registered in App resources.
			/// </summary>
			private static object GetResource(string key)
			{
				return Xamarin.Forms.Application.Current.Resources[key];
			}

			#endregion
		}
	}
}
