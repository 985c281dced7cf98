/*
 * A StatusButton that is green and fills for Ok or Completed, fed through Status.
 */
using MIDALIA.Api.Models.Enumerations;
using MIDALIA.Forms.Classes;
using Xamarin.Forms;

namespace MIDALIA.Forms.Controls.Buttons
{
    /// <summary>
    /// Marks the task OK; green, and filled while the task is OK.
    /// </summary>
    public class ThumbUpButton : StatusButton
    {
        public static readonly BindableProperty StatusProperty = BindableProperty.Create(nameof(Status), typeof(TaskStatusEnum), typeof(ThumbUpButton), TaskStatusEnum.Todo,
            propertyChanged: OnStatusChanged);

        /// <summary>
        /// Both Ok and Completed count as OK here, so either status fills the button; the
        /// constructor then sets the green ButtonColor, which recolours it.
        /// </summary>
        public ThumbUpButton() : base("\uE8DC", TaskStatusEnum.Ok, TaskStatusEnum.Completed)
        {
            ButtonColor = ResourceHelper.GetValueFromResources<Color>("GreenColor");
        }

        public TaskStatusEnum Status
        {
            get => (TaskStatusEnum)GetValue(StatusProperty);
            set => SetValue(StatusProperty, value);
        }
    }
}
