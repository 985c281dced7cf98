using Syncfusion.XForms.Buttons;
using Xamarin.Forms;

namespace MIDALIA.Forms.Views.Audits
{
    public partial class AuditTaskTemplatesPage : ContentPage
    {
        private DataTemplate CreateScoreButtonTemplate()
        {
            // The factory runs once for every item, so each score gets its own button and label.
            return new DataTemplate(() =>
            {
                object scoreButtonStyle = null;
                // Page resources take precedence over application resources. If neither has
                // "ScoreButton", the style stays null and the button keeps its defaults.
                if (!Resources.TryGetValue("ScoreButton", out scoreButtonStyle))
                    Application.Current?.Resources?.TryGetValue("ScoreButton", out scoreButtonStyle);

                var scoreButton = new SfButton
                {
                    Style = scoreButtonStyle as Style
                };
                scoreButton.SetBinding(SfButton.BackgroundColorProperty, "Color");
                // Each button's BindingContext is the score itself, so the command is taken from
                // the element named "Page". Every button shares that command, and only Number
                // tells the scores apart.
                scoreButton.SetBinding(SfButton.CommandProperty,
                    new Binding("BindingContext.TaskScoreCommand", source: FindByName("Page")));
                scoreButton.SetBinding(SfButton.CommandParameterProperty, "Number");
                scoreButton.HorizontalOptions = LayoutOptions.CenterAndExpand;
                scoreButton.VerticalOptions = LayoutOptions.CenterAndExpand;

                var scoreLabel = new Label
                {
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };
                scoreLabel.SetBinding(Label.TextProperty, "Number");
                scoreLabel.TextColor = Color.White;
                scoreLabel.FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label));

                scoreButton.Content = scoreLabel;

                return new ViewCell { View = scoreButton };
            });
        }
    }
}
