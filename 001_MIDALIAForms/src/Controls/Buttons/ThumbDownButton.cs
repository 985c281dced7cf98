using MIDALIA.Api.Models.Enumerations;
using Xamarin.Forms;

namespace MIDALIA.Forms.Controls.Buttons
{
    /// <summary>
    /// Marks the task not OK; filled with ButtonColor while the task is not OK.
    /// </summary>
    public class ThumbDownButton : StatusButton
    {
        public static readonly BindableProperty StatusProperty = BindableProperty.Create(nameof(Status), typeof(TaskStatusEnum), typeof(ThumbDownButton), TaskStatusEnum.Todo,
            propertyChanged: OnStatusChanged);

        public ThumbDownButton() : base("\uE8DB", TaskStatusEnum.NotOk, TaskStatusEnum.Failed)
        {
        }

        public TaskStatusEnum Status
        {
            get => (TaskStatusEnum)GetValue(StatusProperty);
            set => SetValue(StatusProperty, value);
        }
    }
}
