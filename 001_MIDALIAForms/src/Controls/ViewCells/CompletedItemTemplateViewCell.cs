/*
 * Builds a read-only task row for a finished audit as a two-column grid. On the left are the name
 * (at most two lines) and a wrapping strip of tag labels; on the right, in order, are the actions
 * button, the score button and the round status button. Every button takes its command from a
 * bindable property on this cell and sends the row's item as parameter, so a page sets one command
 * per list while each row passes its own task. The score's colour function is passed through from
 * the cell the same way.
 */
using System;
using System.Windows.Input;
using MIDALIA.Forms.Classes;
using MIDALIA.Forms.Controls.Buttons;
using Syncfusion.XForms.Buttons;
using Xamarin.Forms;

namespace MIDALIA.Forms.Controls.ViewCells
{
    /// <summary>
    /// A task row of a completed audit: its name and tags, its status (a tap runs TapStatusCommand
    /// with the task), its score coloured by ColorCalculator, and its actions (ActionsCommand).
    /// </summary>
    public class CompletedItemTemplateViewCell : ViewCell
    {
        public static readonly BindableProperty ActionsCommandProperty = BindableProperty.Create(nameof(ActionsCommand), typeof(ICommand), typeof(CompletedItemTemplateViewCell));

        public static readonly BindableProperty ColorCalculatorProperty = BindableProperty.Create(nameof(ColorCalculator), typeof(Func<int, Color>), typeof(CompletedItemTemplateViewCell));

        public static readonly BindableProperty TapStatusCommandProperty = BindableProperty.Create(nameof(TapStatusCommand), typeof(ICommand), typeof(CompletedItemTemplateViewCell));

        public CompletedItemTemplateViewCell()
        {
            var name = new Label { FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)), MaxLines = 2, LineBreakMode = LineBreakMode.TailTruncation };
            name.SetBinding(Label.TextProperty, "Name");
            var tags = new FlexLayout { Wrap = FlexWrap.Wrap };
            // Each entry of Tags is shown as a light label from its own Name; the template runs
            // once per tag, and the FlexLayout wraps the labels onto further lines when the row is
            // narrow.
            BindableLayout.SetItemTemplate(tags, new DataTemplate(() =>
            {
                var tag = new Label { Margin = new Thickness(0, 0, 10, 0), FontFamily = ResourceHelper.GetValueFromResources<string>("RobotoLight") };
                tag.SetBinding(Label.TextProperty, "Name");
                return tag;
            }));
            tags.SetBinding(BindableLayout.ItemsSourceProperty, "Tags");

            var status = new SfButton
            {
                Style = ResourceHelper.GetValueFromResources<Style>("RoundButton"),
                Text = "\uE5CA",
                FontFamily = ResourceHelper.GetValueFromResources<string>("MaterialFontFamily"),
                TextColor = Color.White
            };
            // The status colour comes from TaskStatus through the StatusToColorConverter resource;
            // the glyph and the white text stay fixed.
            status.SetBinding(VisualElement.BackgroundColorProperty, new Binding("TaskStatus", converter: ResourceHelper.GetValueFromResources<IValueConverter>("StatusToColorConverter")));
            status.SetBinding(SfButton.CommandProperty, new Binding(nameof(TapStatusCommand), source: this));
            status.SetBinding(SfButton.CommandParameterProperty, ".");

            var score = new ScoreButton { Style = ResourceHelper.GetValueFromResources<Style>("ScoreButton"), EmptyBackgroundColor = ResourceHelper.GetValueFromResources<Color>("GreyColor") };
            score.SetBinding(ScoreButton.ScoreProperty, "Score");
            // ColorCalculator is a function from the score to a colour; it is bound from this cell
            // so the page decides the colouring for every row, and it is handed to the score
            // button unchanged.
            score.SetBinding(ScoreButton.ColorCalculatorProperty, new Binding(nameof(ColorCalculator), source: this));
            // Visibility is bound not to Score itself but to Score passed through the
            // IsNullConverter resource with parameter "False", so whether the score shows depends
            // on Score being null.
            score.SetBinding(VisualElement.IsVisibleProperty, new Binding("Score", converter: ResourceHelper.GetValueFromResources<IValueConverter>("IsNullConverter"), converterParameter: "False"));

            var actions = new ActionButton { Style = ResourceHelper.GetValueFromResources<Style>("ActionBorderButton") };
            actions.SetBinding(ActionButton.ActionBubbleCountProperty, "ActionBubbleCount");
            actions.SetBinding(SfButton.CommandProperty, new Binding(nameof(ActionsCommand), source: this));
            actions.SetBinding(SfButton.CommandParameterProperty, ".");

            var row = new Grid
            {
                Padding = new Thickness(20, 10),
                BackgroundColor = Color.White,
                ColumnDefinitions = { new ColumnDefinition(), new ColumnDefinition { Width = GridLength.Auto } }
            };
            row.Children.Add(new StackLayout { VerticalOptions = LayoutOptions.Center, Children = { name, tags } }, 0, 0);
            // The children's order sets actions, score and status from left to right; being in the
            // Auto column, the three buttons keep their full width and the name and tags in column
            // 0 get what is left.
            row.Children.Add(new StackLayout { Orientation = StackOrientation.Horizontal, VerticalOptions = LayoutOptions.Center, Children = { actions, score, status } }, 1, 0);
            View = row;
        }

        public ICommand ActionsCommand
        {
            get => (ICommand)GetValue(ActionsCommandProperty);
            set => SetValue(ActionsCommandProperty, value);
        }

        public Func<int, Color> ColorCalculator
        {
            get => (Func<int, Color>)GetValue(ColorCalculatorProperty);
            set => SetValue(ColorCalculatorProperty, value);
        }

        public ICommand TapStatusCommand
        {
            get => (ICommand)GetValue(TapStatusCommandProperty);
            set => SetValue(TapStatusCommandProperty, value);
        }
    }
}
