using MIDALIA.Api.Controller;
using MIDALIA.Api.Models.Constants;
using MIDALIA.Api.Utils;
using MIDALIA.Core.Models.Instructions;
using MIDALIA.Core.Services;
using MIDALIA.Core.Utils;
using MIDALIA.Forms.Controls;
using MIDALIA.Forms.Extensions;
using MIDALIA.Forms.Views.Instructions.Controls;
using Syncfusion.SfListView.XForms;
using Xamarin.CommunityToolkit.Markup;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;

namespace MIDALIA.Forms.Views.Instructions
{
	public partial class InstructionsItemsPage : ContentPage
    {
	    private DataTemplate CreateInstructionItemTemplate()
	    {
		    return new DataTemplate(() =>
		    {
			    var grid = new Grid
			    {
				    RowDefinitions =
				    {
					    new RowDefinition{Height = GridLength.Star},
					    new RowDefinition{Height = 55},
				    },
				    Children =
				    {
					    new CustomImageOnline
					    {
						    Aspect = Aspect.Fill,
						    IsOpaque = true
					    }.Row(0).RowSpan(2).Bind(CustomImage.ImageUrlProperty, "DisplayPicture"),
					    new BoxView{BackgroundColor = (Color)FindStaticResource("TransparentBlackColor")}.Row(1),
					    new Label
					    {
						    Padding = 10,
						    MaxLines = 2,
						    TextColor = Color.White,
						    VerticalOptions = LayoutOptions.CenterAndExpand
					    }.Row(1).Bind(Label.TextProperty, "Name")
				    }
			    };
			    CompressedLayout.SetIsHeadless(grid, true);

			    var itemButton = new Syncfusion.XForms.Buttons.SfButton()
			    {
				    BackgroundColor = (Color)FindStaticResource("DarkBlueColor"),
				    Content = grid
			    };
			    // The template's binding context is the instruction item, so the command is bound
			    // against this page to reach the page's view model; binding relative to the item
			    // would find no such command.
			    itemButton.SetBinding(Syncfusion.XForms.Buttons.SfButton.CommandProperty,
				    new Binding("BindingContext.NavigateToCarouselViewCommand", source: this));
			    // "." passes the whole instruction item as the command parameter.
			    itemButton.SetBinding(Syncfusion.XForms.Buttons.SfButton.CommandParameterProperty, new Binding("."));
			    return itemButton;
		    });
	    }

	    /// <summary>
	    /// Looks in the page's own resources first, then falls back to the application's; a key
	    /// found in neither throws from the application dictionary.
	    /// </summary>
	    private object FindStaticResource(string key)
	    {
		    if (Resources != null && Resources.TryGetValue(key, out var value))
			    return value;
		    return Application.Current.Resources[key];
	    }
	}
}
