using MIDALIA.Api.Models.Enumerations;
using MIDALIA.Core.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MIDALIA.Forms.Views
{
	[XamlFilePath("Views/Tasks/TaskInfoPage.xaml")]
	public partial class TaskInfoPage : ContentPage
	{
		public TaskInfoPage()
		{
			InitializeComponent();

			this.CurrentTaskStatusButton.SetBinding(
				Button.CommandParameterProperty,
				nameof(TaskInfoViewModel.Task));

			// OneTime means visibility is read once, when the binding context is set. Later
			// changes to IsStatusButtonVisible won't show or hide the button. The fallback keeps
			// it hidden while Task is null.
			this.CurrentTaskStatusButton.SetBinding(
				IsVisibleProperty,
				new Binding("Task.IsStatusButtonVisible", BindingMode.OneTime, fallbackValue: false));

			// Only Paused and InProgress recolour the button. Every other status keeps the default
			// background.
			this.CurrentTaskStatusButton.Triggers.Add(
				StatusTrigger(TaskStatusEnum.Paused, baseindicatorstatus.GreenStatus));

			this.CurrentTaskStatusButton.Triggers.Add(
				StatusTrigger(TaskStatusEnum.InProgress, baseindicatorstatus.RedStatus));

			this.PictureProofStatusImage.SetBinding(
				IsVisibleProperty,
				new Binding("Task.HasPictureProof", BindingMode.OneWay, fallbackValue: false));

			this.WorkInstructionsImage.SetBinding(
				IsVisibleProperty,
				new Binding("Task.HasExtraInformation", fallbackValue: false));

			var stepsTap = new TapGestureRecognizer();
			stepsTap.SetBinding(
				TapGestureRecognizer.CommandParameterProperty,
				nameof(TaskInfoViewModel.Task));
			this.StepsImage.GestureRecognizers.Add(stepsTap);

			this.StepsImage.SetBinding(
				IsVisibleProperty,
				new Binding("Task.HasStepsOrWorkInstructions", BindingMode.OneWay, fallbackValue: false));
		}

		/// <summary>
		/// Applies backgroundColor only while Task.TaskStatus equals status.
		/// </summary>
		private static DataTrigger StatusTrigger(TaskStatusEnum status, Color backgroundColor)
		{
			var trigger = new DataTrigger(typeof(Button))
			{
				Binding = new Binding("Task.TaskStatus"),
				Value = status
			};
			trigger.Setters.Add(new Setter { Property = BackgroundColorProperty, Value = backgroundColor });
			return trigger;
		}
	}
}
