/*
 * Builds an editable task row as a three-column grid: a picture in a fixed 110-unit column, name
 * and description in the star column, and a horizontal strip of six buttons in the Auto column.
 * Five of the buttons take their command, by name, from a bindable property on this cell and send
 * the row's task as parameter, so one page-level command serves every row; the score button gets
 * no command. The skip, not-OK and OK buttons all read the same FilterStatus, each through its own
 * property.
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
    /// A task row: picture, name and description, then its action, deep-link, score, skip, not-OK
    /// and OK buttons; each button runs its command with the task.
    /// </summary>
    public class ListItemTemplateViewCell : ViewCell
    {
        public static readonly BindableProperty OkCommandProperty = BindableProperty.Create(nameof(OkCommand), typeof(ICommand), typeof(ListItemTemplateViewCell));

        public static readonly BindableProperty SkipCommandProperty = BindableProperty.Create(nameof(SkipCommand), typeof(ICommand), typeof(ListItemTemplateViewCell));

        public static readonly BindableProperty NotOkCommandProperty = BindableProperty.Create(nameof(NotOkCommand), typeof(ICommand), typeof(ListItemTemplateViewCell));

        public static readonly BindableProperty ActionCommandProperty = BindableProperty.Create(nameof(ActionCommand), typeof(ICommand), typeof(ListItemTemplateViewCell));

        public static readonly BindableProperty DeepLinkCommandProperty = BindableProperty.Create(nameof(DeepLinkCommand), typeof(ICommand), typeof(ListItemTemplateViewCell));

        public static readonly BindableProperty ScoreColorCalculatorProperty = BindableProperty.Create(nameof(ScoreColorCalculator), typeof(Func<int, Color>), typeof(ListItemTemplateViewCell));

        public ListItemTemplateViewCell()
        {
            var picture = new CustomImage { Aspect = Aspect.AspectFill };
            picture.SetBinding(CustomImage.ImageUrlProperty, "DisplayPicture");

            var name = new Label { FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)), MaxLines = 2, LineBreakMode = LineBreakMode.TailTruncation };
            name.SetBinding(Label.TextProperty, "Name");
            var description = new Label { FontFamily = ResourceHelper.GetValueFromResources<string>("RobotoLight"), MaxLines = 2, LineBreakMode = LineBreakMode.TailTruncation };
            description.SetBinding(Label.TextProperty, "Description");

            var action = new ActionButton { Style = ResourceHelper.GetValueFromResources<Style>("ActionBorderButton") };
            action.SetBinding(ActionButton.ActionBubbleCountProperty, "ActionBubbleCount");
            var score = new ScoreButton { Style = ResourceHelper.GetValueFromResources<Style>("ScoreButton"), EmptyBackgroundColor = ResourceHelper.GetValueFromResources<Color>("GreyColor") };
            score.SetBinding(ScoreButton.ScoreProperty, "Score");
            score.SetBinding(ScoreButton.ColorCalculatorProperty, new Binding(nameof(ScoreColorCalculator), source: this));
            // Score visibility goes through the IsNullConverter resource with parameter "False",
            // so whether the score shows depends on Score being null; the colour function comes
            // from this cell's ScoreColorCalculator.
            score.SetBinding(VisualElement.IsVisibleProperty, new Binding("Score", converter: ResourceHelper.GetValueFromResources<IValueConverter>("IsNullConverter"), converterParameter: "False"));
            var skip = new SkipButton { ButtonColor = ResourceHelper.GetValueFromResources<Color>("SkippedColor") };
            // Skip, not-OK and OK are all bound to FilterStatus, but through
            // SkipButton.FilterStatusProperty for skip and through a StatusProperty for the two
            // thumb buttons.
            skip.SetBinding(SkipButton.FilterStatusProperty, "FilterStatus");
            var notOk = new ThumbDownButton { ButtonColor = ResourceHelper.GetValueFromResources<Color>("RedColor") };
            notOk.SetBinding(ThumbDownButton.StatusProperty, "FilterStatus");
            var ok = new ThumbUpButton();
            ok.SetBinding(ThumbUpButton.StatusProperty, "FilterStatus");
            var buttons = new StackLayout { Orientation = StackOrientation.Horizontal, VerticalOptions = LayoutOptions.Center };
            // The order of these calls is the left-to-right order of the buttons: action, deep
            // link, score, skip, not OK, OK.
            Add(buttons, action, nameof(ActionCommand));
            Add(buttons, new DeepLinkButton(), nameof(DeepLinkCommand));
            // A null command name skips the command bindings, so tapping the score button sends
            // nothing from this cell.
            Add(buttons, score, null);
            Add(buttons, skip, nameof(SkipCommand));
            Add(buttons, notOk, nameof(NotOkCommand));
            Add(buttons, ok, nameof(OkCommand));

            // Column widths are 110 units for the picture, star for the text and Auto for the
            // buttons, so the text is the part that narrows and is cut at two lines when the
            // buttons take more room.
            var row = new Grid
            {
                BackgroundColor = Color.White,
                ColumnDefinitions = { new ColumnDefinition { Width = 110 }, new ColumnDefinition(), new ColumnDefinition { Width = GridLength.Auto } }
            };
            row.Children.Add(picture, 0, 0);
            // The text stack gets 10 units of horizontal and 5 of vertical padding and is centred
            // vertically next to the picture.
            row.Children.Add(new StackLayout { Padding = new Thickness(10, 5), VerticalOptions = LayoutOptions.Center, Children = { name, description } }, 1, 0);
            row.Children.Add(buttons, 2, 0);
            View = row;
        }

        public ICommand OkCommand
        {
            get => (ICommand)GetValue(OkCommandProperty);
            set => SetValue(OkCommandProperty, value);
        }

        public ICommand SkipCommand
        {
            get => (ICommand)GetValue(SkipCommandProperty);
            set => SetValue(SkipCommandProperty, value);
        }

        public ICommand NotOkCommand
        {
            get => (ICommand)GetValue(NotOkCommandProperty);
            set => SetValue(NotOkCommandProperty, value);
        }

        public ICommand ActionCommand
        {
            get => (ICommand)GetValue(ActionCommandProperty);
            set => SetValue(ActionCommandProperty, value);
        }

        public ICommand DeepLinkCommand
        {
            get => (ICommand)GetValue(DeepLinkCommandProperty);
            set => SetValue(DeepLinkCommandProperty, value);
        }

        public Func<int, Color> ScoreColorCalculator
        {
            get => (Func<int, Color>)GetValue(ScoreColorCalculatorProperty);
            set => SetValue(ScoreColorCalculatorProperty, value);
        }

        /// <summary>
        /// Adds the button, running the cell's command of that name with the task.
        /// </summary>
        private void Add(StackLayout buttons, SfButton button, string command)
        {
            // Every button is taken as an SfButton, so each control passed here must be one; the
            // command binding targets this cell's property named by command, with the row's item
            // as parameter through ".".
            if (command != null)
            {
                button.SetBinding(SfButton.CommandProperty, new Binding(command, source: this));
                button.SetBinding(SfButton.CommandParameterProperty, ".");
            }
            // The button is added whether or not it was given a command.
            buttons.Children.Add(button);
        }
    }
}
