using MIDALIA.Core.Controls;
using MIDALIA.Core.Enumerations;
using MIDALIA.Core.Helpers;
using MIDALIA.Core.ViewModels;
using MIDALIA.Core.ViewModels.Assessments;
using MIDALIA.Forms.Services;
using Syncfusion.ListView.XForms;
using Syncfusion.XForms.Buttons;
using Syncfusion.XForms.PopupLayout;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MIDALIA.Forms.Controls.Buttons;
using ListView = Syncfusion.ListView.XForms.SfListView;
using MIDALIA.Core.Models.Assessments;

namespace MIDALIA.Forms.Views.Assessments;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class AssessmentsInstructionItemsPage : ContentPage
{
    /// <summary>
    /// Tile taps and score buttons bind through this page's BindingContext, so it must hold the
    /// view model providing the commands and ColorCalculator.
    /// </summary>
    public AssessmentsInstructionItemsPage()
    {
        // Builds the controls declared in the markup file; named elements are unset until this
        // call returns.
        InitializeComponent();
        linearListView.ItemTemplate = CreateInstructionItemTemplate();
    }

    /// <summary>
    /// Runs each time the page comes into view, not only once after construction.
    /// </summary>
    protected override void OnAppearing()
    {
        base.OnAppearing();
    }

    /// <summary>
    /// Builds the row template for the instruction item list: picture in a fixed 160-unit
    /// column, name filling the rest, score button sized to its content.
    /// </summary>
    private DataTemplate CreateInstructionItemTemplate()
    {
        var dataTemplate = new DataTemplate(() =>
        {
            var grid = new Grid { BackgroundColor = Color.White};
            var tapGestureRecognizer = new TapGestureRecognizer();
            // Bound with the page as source because each row's own BindingContext is the item,
            // while the command lives on the page's view model.
            tapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.NavigateToCarouselViewCommand", source: this));
            // Passes the tapped item itself to the navigation command.
            tapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
            grid.GestureRecognizers.Add(tapGestureRecognizer);

            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("160") });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("*") });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("Auto") });

            var image = new Controls.CustomImageOnline
            {
                Aspect = Aspect.AspectFill,
                HeightRequest = 105
            };
            Grid.SetColumn(image, 0);
            image.SetBinding(Controls.CustomImage.ImageUrlProperty, new Binding("DisplayPicture"));
            image.IsOpaque = true;
            grid.Children.Add(image);

            var label = new Label { Margin = new Thickness(20, 0, 0, 0) };
            Grid.SetColumn(label, 1);
            label.SetBinding(Label.TextProperty, new Binding("Name"));
            label.TextColor = Color.Black;
            label.VerticalOptions = LayoutOptions.Center;
            grid.Children.Add(label);

            var scoreButton = new Controls.Buttons.ScoreButton
            {
                StyleId = "ScoreButton",
                Margin = new Thickness(0, 0, 15, 0)
            };
            Grid.SetRow(scoreButton, 0);
            Grid.SetColumn(scoreButton, 2);
            // Color calculator and open-score command also come from the page's view model,
            // not from the item.
            scoreButton.SetBinding(Controls.Buttons.ScoreButton.ColorCalculatorProperty, new Binding("BindingContext.ColorCalculator", source: this));
            scoreButton.SetBinding(Syncfusion.XForms.Buttons.SfButton.CommandProperty, new Binding("BindingContext.OpenScoreCommand", source: this));
            scoreButton.SetBinding(Syncfusion.XForms.Buttons.SfButton.CommandParameterProperty, new Binding("."));
            // Resources are looked up when a row is built, so the keys must exist before the
            // list renders.
            scoreButton.EmptyBackgroundColor = (Color)FindStaticResource("GreyColor");
            scoreButton.SetBinding(Controls.Buttons.ScoreButton.ScoreProperty, new Binding("Score"));
            scoreButton.Style = (Style)FindStaticResource("GreyBorderButton");
            scoreButton.VerticalOptions = LayoutOptions.Center;
            grid.Children.Add(scoreButton);
            return grid;
        });
        return dataTemplate;
    }

    private object FindStaticResource(string key)
    {
        // Page resources win over application resources; if neither holds the key, the
        // application indexer throws rather than returning null.
        if (Resources != null && Resources.TryGetValue(key, out var value))
            return value;
        return Application.Current.Resources[key];
    }
}
