/*
 * Builds in code, rather than XAML, the row shown for each instruction step on a task-editing
 * page. The constructor registers CreateStepTemplate as the item template of StepsLayout, so every
 * item in the bound collection gets its own row, with bindings reading Index, Description and
 * MediaItem from that item. The row's buttons bind their commands through the page's own
 * BindingContext and pass the step item as the parameter, so the page's view model handles adding
 * media and deleting steps. FindResource and Translate supply colours, images, converters and text
 * while each row is built.
 */
using MIDALIA.Forms.Classes;
using MIDALIA.Forms.Controls;
using Syncfusion.XForms.Buttons;
using Syncfusion.XForms.TextInputLayout;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MIDALIA.Forms.Views
{
	public partial class EditTaskInstructionsPage : ContentPage
	{
		public EditTaskInstructionsPage()
		{
			InitializeComponent();
			// Must follow InitializeComponent, which creates the named StepsLayout; the
			// DataTemplate factory calls CreateStepTemplate once per item, so no views are shared
			// between rows.
			BindableLayout.SetItemTemplate(StepsLayout, new DataTemplate(CreateStepTemplate));
		}

		/// <summary>
		/// Returns a 2x2 grid: a stretching left column and a fixed 200-unit right column, a header
		/// row on top and a content row below.
		/// </summary>
		View CreateStepTemplate()
		{
			var wraper = new Grid
			{
				Padding = new Thickness(20, 10, 5, 10),
				HeightRequest = 175,
				VerticalOptions = LayoutOptions.Start,
				BackgroundColor = Color.White
			};
			wraper.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
			wraper.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(200) });
			// Star heights split the space left after padding: 175 minus 20 vertical padding
			// leaves 155, so the header row gets 155*0.24/1.24 = 30 and the content row 125.
			wraper.RowDefinitions.Add(new RowDefinition { Height = new GridLength(0.24, GridUnitType.Star) });
			wraper.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });

			var indexSpan = new Span();
			// The label shows the translated step word followed directly by the item's Index, with
			// no separator added here.
			indexSpan.SetBinding(Span.TextProperty, "Index");
			var stepLabel = new Label
			{
				FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
				FormattedText = new FormattedString
				{
					Spans =
					{
						new Span { Text = Translate("TASKS_CONSTRUCTOR_STEPS_STEP") },
						indexSpan
					}
				}
			};
			var header = new StackLayout
			{
				Orientation = StackOrientation.Horizontal,
				Padding = new Thickness(10, 0, 0, 0),
				VerticalOptions = LayoutOptions.Center
			};
			header.Children.Add(stepLabel);
			// No row or column is set, so the header lands in row 0, column 0.
			wraper.Children.Add(header);

			// This box shares the content cell with the input layout, and its rendered height is
			// used below as the editor's maximum height.
			var background = new BoxView
			{
				BackgroundColor = FindResource<Color>("BackgroundColor")
			};
			Grid.SetRow(background, 1);
			Grid.SetColumn(background, 0);
			wraper.Children.Add(background);

			var editor = new CustomEditor
			{
				VerticalOptions = LayoutOptions.Start,
				AutoSize = EditorAutoSizeOption.TextChanges
			};
			// The editor grows with its text, but MaxHeight follows the background's actual height
			// and SubtractPadding receives the wrapper's padding, both as one-way bindings.
			editor.SetBinding(CustomEditor.MaxHeightProperty, new Binding("Height", BindingMode.OneWay, source: background));
			editor.SetBinding(CustomEditor.SubtractPaddingProperty, new Binding("Padding", BindingMode.OneWay, source: wraper));
			editor.SetBinding(Editor.TextProperty, "Description");

			var inputLayout = new SfTextInputLayout
			{
				Hint = Translate("TASKS_CONSTRUCTOR_STEPS_PLACEHOLDER"),
				ContainerType = ContainerType.Filled,
				UnfocusedStrokeWidth = 0,
				InputViewPadding = new Thickness(10, 0, 0, 0),
				BackgroundColor = FindResource<Color>("BackgroundColor"),
				FocusedColor = FindResource<Color>("BackgroundColor"),
				VerticalOptions = LayoutOptions.Start,
				InputView = editor
			};
			// Hint visibility is driven by the editor's Text through StringIsNullOrEmptyConverter,
			// not by the step item.
			inputLayout.SetBinding(SfTextInputLayout.ShowHintProperty, new Binding("Text", converter: FindResource<IValueConverter>("StringIsNullOrEmptyConverter"), source: editor));
			Grid.SetRow(inputLayout, 1);
			Grid.SetColumn(inputLayout, 0);
			wraper.Children.Add(inputLayout);

			var mediaImage = new CustomImage
			{
				Aspect = Aspect.Fill
			};
			mediaImage.SetBinding(CustomImage.IsLocalFileProperty, "MediaItem.IsLocalFile");
			mediaImage.SetBinding(CustomImage.ImageUrlProperty, "MediaItem.PictureUrl");
			// The same IsNullConverter is used with the "False" parameter here and on
			// editMediaLayout, and without it on addMediaLayout, so the image and edit caption
			// share one state and the add caption the other, all keyed on whether MediaItem is
			// null.
			mediaImage.SetBinding(VisualElement.IsVisibleProperty, new Binding("MediaItem", converter: FindResource<IValueConverter>("IsNullConverter"), converterParameter: "False"));

			var addMediaContent = new StackLayout
			{
				VerticalOptions = LayoutOptions.Center,
				HorizontalOptions = LayoutOptions.Center,
				Orientation = StackOrientation.Horizontal
			};
			addMediaContent.Children.Add(new Image
			{
				Source = FindResource<ImageSource>("AddMediaImage"),
				IsOpaque = true
			});
			addMediaContent.Children.Add(new Label
			{
				Text = Translate("TASK_CONSTRUCTOR_BASIC_VIEW_ADD_PHOTO_TEXT"),
				TextColor = FindResource<Color>("GreenColor"),
				FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
				VerticalTextAlignment = TextAlignment.Center
			});
			var addMediaLayout = new StackLayout
			{
				Orientation = StackOrientation.Horizontal,
				HorizontalOptions = LayoutOptions.CenterAndExpand
			};
			addMediaLayout.SetBinding(VisualElement.IsVisibleProperty, new Binding("MediaItem", converter: FindResource<IValueConverter>("IsNullConverter")));
			addMediaLayout.Children.Add(addMediaContent);

			var editMediaContent = new StackLayout
			{
				VerticalOptions = LayoutOptions.Center,
				HorizontalOptions = LayoutOptions.Center,
				Orientation = StackOrientation.Horizontal
			};
			editMediaContent.Children.Add(new Image
			{
				Source = FindResource<ImageSource>("EditMediaImage"),
				IsOpaque = true
			});
			editMediaContent.Children.Add(new Label
			{
				Text = Translate("EDIT_SCREEN_EDIT_PHOTO_BUTTON_TITLE"),
				TextColor = FindResource<Color>("GreenColor"),
				FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
				VerticalTextAlignment = TextAlignment.Center
			});
			var editMediaLayout = new StackLayout
			{
				Orientation = StackOrientation.Horizontal,
				HorizontalOptions = LayoutOptions.CenterAndExpand
			};
			editMediaLayout.SetBinding(VisualElement.IsVisibleProperty, new Binding("MediaItem", converter: FindResource<IValueConverter>("IsNullConverter"), converterParameter: "False"));
			editMediaLayout.Children.Add(editMediaContent);

			var mediaGrid = new Grid
			{
				WidthRequest = 210,
				HorizontalOptions = LayoutOptions.CenterAndExpand,
				VerticalOptions = LayoutOptions.CenterAndExpand
			};
			// All three children occupy the same single cell, so the later ones are drawn over the
			// image.
			mediaGrid.Children.Add(mediaImage);
			mediaGrid.Children.Add(addMediaLayout);
			mediaGrid.Children.Add(editMediaLayout);

			var mediaButton = new SfButton
			{
				TextColor = FindResource<Color>("GreenColor"),
				FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(SfButton)),
				ImageWidth = 50,
				Margin = new Thickness(20, 10),
				WidthRequest = 100,
				HeightRequest = 150,
				CornerRadius = new Thickness(5),
				HorizontalTextAlignment = TextAlignment.Center,
				ImageAlignment = Alignment.Start,
				ShowIcon = true,
				BackgroundColor = Color.White,
				BorderColor = FindResource<Color>("GreenColor"),
				BorderWidth = 1.5,
				Content = mediaGrid
			};
			// The row's BindingContext is the step item, so the command path goes through the page
			// itself; the "." parameter passes that step item to the command.
			mediaButton.SetBinding(SfButton.CommandProperty, new Binding("BindingContext.AddMediaToStepCommand", source: this));
			mediaButton.SetBinding(SfButton.CommandParameterProperty, new Binding("."));
			Grid.SetRow(mediaButton, 1);
			Grid.SetColumn(mediaButton, 1);
			wraper.Children.Add(mediaButton);

			var deleteIcon = new FontImageSource
			{
				Glyph = "\uE872",
				Size = 18,
				Color = FindResource<Color>("RedColor")
			};
			deleteIcon.SetDynamicResource(FontImageSource.FontFamilyProperty, "MaterialFontFamily");
			var deleteContent = new StackLayout
			{
				Orientation = StackOrientation.Horizontal
			};
			deleteContent.Children.Add(new Image
			{
				IsOpaque = true,
				Source = deleteIcon
			});
			deleteContent.Children.Add(new Label
			{
				Text = Translate("TASKS_CONSTRUCTOR_STEPS_DELETE_STEP"),
				TextColor = FindResource<Color>("RedColor")
			});

			var deleteButton = new SfButton
			{
				BackgroundColor = Color.Transparent,
				VerticalOptions = LayoutOptions.Center,
				HorizontalOptions = LayoutOptions.Center,
				Content = deleteContent
			};
			// Same pattern as the media button: the command comes from the page's BindingContext
			// and the step item is the parameter.
			deleteButton.SetBinding(SfButton.CommandProperty, new Binding("BindingContext.DeleteStepCommand", source: this));
			deleteButton.SetBinding(SfButton.CommandParameterProperty, new Binding("."));
			// Placed in the top-right cell, beside the step header.
			Grid.SetRow(deleteButton, 0);
			Grid.SetColumn(deleteButton, 1);
			wraper.Children.Add(deleteButton);

			return wraper;
		}

		/// <summary>
		/// Page resources are checked first, then application resources; a key missing from both
		/// makes the application indexer throw, and a value of the wrong type fails the cast.
		/// </summary>
		T FindResource<T>(string key)
		{
			if (Resources != null && Resources.TryGetValue(key, out var value))
				return (T)value;
			return (T)Application.Current.Resources[key];
		}

		/// <summary>
		/// Reuses the XAML translate extension by calling ProvideValue directly with no service
		/// provider and casting the result to string.
		/// </summary>
		static string Translate(string key)
		{
			return (string)((IMarkupExtension)new TranslateExtension { Text = key }).ProvideValue(null);
		}
	}
}
