/*
 * Lays out one read-only row as a two-column grid: the name fills the star column and is cut with
 * an ellipsis if too long, while the bold, larger score keeps the Auto column at its own width.
 */
using MIDALIA.Forms.Classes;
using Xamarin.Forms;

namespace MIDALIA.Forms.Controls.ViewCells
{
    /// <summary>
    /// A row of a completed assessment's instruction: its name and the score it got.
    /// </summary>
    public class CompletedInstructionItemViewCell : ViewCell
    {
        public CompletedInstructionItemViewCell()
        {
            var name = new Label { FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)), VerticalTextAlignment = TextAlignment.Center, LineBreakMode = LineBreakMode.TailTruncation };
            name.SetBinding(Label.TextProperty, "Name");
            var score = new Label { FontFamily = ResourceHelper.GetValueFromResources<string>("RobotoBold"), FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)), VerticalTextAlignment = TextAlignment.Center };
            score.SetBinding(Label.TextProperty, "Score");
            var row = new Grid
            {
                Padding = new Thickness(10, 5),
                BackgroundColor = Color.White,
                ColumnDefinitions = { new ColumnDefinition(), new ColumnDefinition { Width = GridLength.Auto } }
            };
            row.Children.Add(name, 0, 0);
            // The score goes in column 1, the Auto column, so it keeps its full width; the name
            // takes whatever width is left and is the part that gets truncated.
            row.Children.Add(score, 1, 0);
            View = row;
        }
    }
}
