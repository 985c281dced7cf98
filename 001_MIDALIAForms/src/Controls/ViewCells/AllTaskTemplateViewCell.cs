/*
 * Builds a list cell in code: a white stack of three labels bound to the row item's Name,
 * Description and Counts. A tap gesture on the stack, not the list's own selection, drives
 * navigation. The tap passes the cell's BindingContext, which is the row item, to
 * NavigateToAllTasksSlideCommand.
 */
using System.Windows.Input;
using MIDALIA.Forms.Classes;
using Xamarin.Forms;

namespace MIDALIA.Forms.Controls.ViewCells
{
    /// <summary>
    /// A task row, its name, description and counts; a tap opens the task in the slide view through
    /// NavigateToAllTasksSlideCommand, while IsNavigationEnabled.
    /// </summary>
    public class AllTaskTemplateViewCell : ViewCell
    {
        /// <summary>
        /// Defaults to true, so a tap navigates unless a binding turns it off.
        /// </summary>
        public static readonly BindableProperty IsNavigationEnabledProperty = BindableProperty.Create(nameof(IsNavigationEnabled), typeof(bool), typeof(AllTaskTemplateViewCell), true);

        public static readonly BindableProperty NavigateToAllTasksSlideCommandProperty = BindableProperty.Create(nameof(NavigateToAllTasksSlideCommand), typeof(ICommand), typeof(AllTaskTemplateViewCell));

        public AllTaskTemplateViewCell()
        {
            // The name and the description each wrap to at most two lines and end with an ellipsis
            // beyond that.
            var name = new Label { FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)), MaxLines = 2, LineBreakMode = LineBreakMode.TailTruncation };
            name.SetBinding(Label.TextProperty, "Name");
            var description = new Label { FontFamily = ResourceHelper.GetValueFromResources<string>("RobotoLight"), MaxLines = 2, LineBreakMode = LineBreakMode.TailTruncation };
            description.SetBinding(Label.TextProperty, "Description");
            // Counts is bound as label text, so it shows as its string form.
            var counts = new Label { FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)), TextColor = ResourceHelper.GetValueFromResources<Color>("GreenColor") };
            counts.SetBinding(Label.TextProperty, "Counts");
            var row = new StackLayout { Padding = new Thickness(20, 10), BackgroundColor = Color.White, Children = { name, description, counts } };
            var tap = new TapGestureRecognizer();
            tap.Tapped += (s, e) =>
            {
                // Navigation needs all three conditions: IsNavigationEnabled, a non-null command,
                // and CanExecute true for the item. If any of them fails, the tap does nothing.
                if (IsNavigationEnabled && NavigateToAllTasksSlideCommand?.CanExecute(BindingContext) == true)
                {
                    NavigateToAllTasksSlideCommand.Execute(BindingContext);
                }
            };
            row.GestureRecognizers.Add(tap);
            View = row;
        }

        public bool IsNavigationEnabled
        {
            get => (bool)GetValue(IsNavigationEnabledProperty);
            set => SetValue(IsNavigationEnabledProperty, value);
        }

        public ICommand NavigateToAllTasksSlideCommand
        {
            get => (ICommand)GetValue(NavigateToAllTasksSlideCommandProperty);
            set => SetValue(NavigateToAllTasksSlideCommandProperty, value);
        }
    }
}
