/*
 * Builds a task detail page in code and connects each control to a TaskInfoViewModel through data
 * bindings. The constructor first calls InitializeComponent to create and lay out the controls. It
 * then binds the header's status button and icons against the context the page passes down to
 * them. When the page's binding context becomes a TaskInfoViewModel, OnBindingContextChanged gives
 * each detail control that view model and binds it to properties under Task. Score changes raised
 * by the score button are sent back to the view model's picture-capture command.
 */
using MIDALIA.Api.Models;
using Newtonsoft.Json;
using Syncfusion.DataSource;
using Syncfusion.SfPopupLayout.XForms;
using Xamarin.CommunityToolkit.Markup;
using Xamarin.Essentials;
using Xamarin.Forms;
using MIDALIA.Api.Models.Enumerations;
using MIDALIA.Core.ViewModels;
using Xamarin.Forms.Xaml;

namespace MIDALIA.Forms.Views
{
    using System;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    using MIDALIA.Core.ViewModels;
    using MIDALIA.Core.ViewModels.Tasks.CompletedTasks;
    using MIDALIA.Forms.Controls.Buttons;
    using MIDALIA.Forms.Controls.TaskProperties;
    using MIDALIA.Core.Models.Tasks;
    using Xamarin.Essentials;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    [XamlFilePath("Views/Tasks/TaskInfoPage.xaml")]
    public partial class TaskInfoPage : ContentPage
    {
        /// <summary>
        /// Each control field is assigned only in InitializeComponent, so every one must exist
        /// before the constructor and OnBindingContextChanged bind to them.
        /// </summary>
        private Button BackButton;
        private Label SlideTitle;
        private TaskPropertyPopupListView PropertyPopupList;
        private Image LogoImageView;
        private Button ViewContentButton;
        private Controls.CustomVideoView VideoPlayer;
        private Label TaskName;
        private Label TaskDescription;
        private Label TaskDate;
        private Label MarkedDate;
        private StackLayout MarkedDateSection;
        private Label TaskComment;
        private Label TaskPropertyValue;
        private ListView TagListView;
        private Label ActionBubble;
        private ScoreButton ScoreButton;
        private Image PictureProofImage;
        private Label UnauthorizedDeviceIndicatorLabel;
        private Button CurrentTaskStatusButton;
        private Image PictureProofStatusImage;
        private Image WorkInstructionsImage;
        private Image StepsImage;

        public TaskInfoPage()
        {
            // Must run first, because the subscriptions and bindings below dereference the control
            // fields, which stay null until this creates them.
            InitializeComponent();

            this.BindingContextChanged += this.OnBindingContextChanged;

            // Subscribed once for the page's lifetime, so every score change is routed through
            // OnScoreChanged whatever the current binding context is.
            ScoreButton.ScoreChanged += this.OnScoreChanged;

            // These header bindings set no BindingContext of their own, so they resolve against
            // the context the controls inherit from the page; the status button receives the Task
            // object itself as its command parameter.
            this.CurrentTaskStatusButton.SetBinding(
                Button.CommandParameterProperty,
                nameof(TaskInfoViewModel.Task));

            // OneTime means visibility is read when a binding context is applied, not on later
            // property changes; with no Task available the fallback keeps the button hidden.
            this.CurrentTaskStatusButton.SetBinding(
                IsVisibleProperty,
                new Binding("Task.IsStatusButtonVisible", BindingMode.OneTime) { FallbackValue = false });

            // Paused shows GreenStatus and InProgress shows RedStatus, while any other status
            // leaves the button's default background in place.
            this.CurrentTaskStatusButton.Triggers.Add(
                StatusTrigger(TaskStatusEnum.Paused, baseindicatorstatus.GreenStatus));

            this.CurrentTaskStatusButton.Triggers.Add(
                StatusTrigger(TaskStatusEnum.InProgress, baseindicatorstatus.RedStatus));

            this.PictureProofStatusImage.SetBinding(
                IsVisibleProperty,
                new Binding("Task.HasPictureProof", BindingMode.OneWay) { FallbackValue = false });

            this.WorkInstructionsImage.SetBinding(
                IsVisibleProperty,
                new Binding("Task.HasExtraInformation") { FallbackValue = false });

            // Tapping the steps icon runs StepsCommand with the current Task as its parameter.
            var stepsTap = new TapGestureRecognizer();
            stepsTap.SetBinding(TapGestureRecognizer.CommandProperty, nameof(TaskInfoViewModel.StepsCommand));
            stepsTap.SetBinding(
                TapGestureRecognizer.CommandParameterProperty,
                nameof(TaskInfoViewModel.Task));
            this.StepsImage.GestureRecognizers.Add(stepsTap);

            this.StepsImage.SetBinding(
                IsVisibleProperty,
                new Binding("Task.HasStepsOrWorkInstructions", BindingMode.OneWay) { FallbackValue = false });
        }

        /// <summary>
        /// Creates every control and nests them as a Grid holding a vertical stack of the header
        /// row and a scrollable details column. PropertyPopupList is added to the same default Grid
        /// cell afterwards, so it is drawn over the page content.
        /// </summary>
        private void InitializeComponent()
        {
            BackButton = new Button();
            SlideTitle = new Label();
            PropertyPopupList = new TaskPropertyPopupListView();
            LogoImageView = new Image();
            ViewContentButton = new Button();
            VideoPlayer = new Controls.CustomVideoView();
            TaskName = new Label();
            TaskDescription = new Label();
            TaskDate = new Label();
            MarkedDate = new Label();
            MarkedDateSection = new StackLayout { Children = { MarkedDate } };
            TaskComment = new Label();
            TaskPropertyValue = new Label();
            TagListView = new ListView { ItemTemplate = new DataTemplate(() => new TextCell().Bind(TextCell.TextProperty, nameof(MIDALIA.Api.Models.Tags.Tag.Name))) };
            ActionBubble = new Label();
            var openActions = new TapGestureRecognizer();
            openActions.SetBinding(TapGestureRecognizer.CommandProperty, nameof(TaskInfoViewModel.OpenActionsCommand));
            ActionBubble.GestureRecognizers.Add(openActions);
            ScoreButton = new ScoreButton();
            PictureProofImage = new Image();
            UnauthorizedDeviceIndicatorLabel = new Label();
            CurrentTaskStatusButton = new Button();
            PictureProofStatusImage = new Image();
            WorkInstructionsImage = new Image();
            WorkInstructionsImage.GestureRecognizers.Add(new TapGestureRecognizer().Bind(TapGestureRecognizer.CommandProperty, nameof(TaskInfoViewModel.WorkInstructionsCommand)));
            StepsImage = new Image();

            var header = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Children = { BackButton, SlideTitle, CurrentTaskStatusButton, PictureProofStatusImage, WorkInstructionsImage, StepsImage }
            };

            var details = new StackLayout
            {
                Children =
                {
                    LogoImageView,
                    ViewContentButton,
                    VideoPlayer,
                    TaskName,
                    TaskDescription,
                    TaskDate,
                    MarkedDateSection,
                    TaskComment,
                    TaskPropertyValue,
                    TagListView,
                    ActionBubble,
                    ScoreButton,
                    PictureProofImage,
                    UnauthorizedDeviceIndicatorLabel
                }
            };

            var pageLayout = new Grid();
            pageLayout.Children.Add(new StackLayout { Children = { header, new ScrollView { Content = details } } });
            pageLayout.Children.Add(PropertyPopupList);

            Content = pageLayout;
        }

        /// <summary>
        /// Applies per-control bindings each time the page's binding context changes.
        /// </summary>
        private void OnBindingContextChanged(object? sender, EventArgs e)
        {
            // Any context that is not a TaskInfoViewModel, including null, returns early and
            // leaves the earlier bindings in place.
            if (!(BindingContext is TaskInfoViewModel bindingContext))
                return;

            BackButton.BindingContext = bindingContext;
            BackButton.SetBinding(Button.CommandProperty, nameof(TaskInfoViewModel.CancelCommand));

            SlideTitle.BindingContext = bindingContext;
            SlideTitle.SetBinding(Label.TextProperty, nameof(TaskInfoViewModel.Task) + "." + 
                                                      nameof(CompletedTaskListItemViewModel.Name));

            // Assigned directly rather than bound, so the popup keeps the property list that Task
            // held at this moment; it is null when Task is null.
            PropertyPopupList.PropertiesSource = bindingContext.Task?.PropertyList;

            PropertyPopupList.BindingContext = bindingContext;
            PropertyPopupList.SetBinding(TaskPropertyPopupListView.IsVisibleProperty, nameof(TaskInfoViewModel.Task) + "." +
                                                                                          nameof(CompletedTaskListItemViewModel.HasFeatures));

            LogoImageView.BindingContext = bindingContext;
            LogoImageView.SetBinding(Image.SourceProperty, nameof(TaskInfoViewModel.Task) + "." +
                                                               nameof(CompletedTaskListItemViewModel.DisplayPicture));

            ViewContentButton.BindingContext = bindingContext;
            ViewContentButton.SetBinding(Button.CommandProperty, nameof(TaskInfoViewModel.DetailCommand));
            // The "." path passes the whole view model, not the Task, as DetailCommand's
            // parameter.
            ViewContentButton.SetBinding(Button.CommandParameterProperty, ".", BindingMode.OneWay);

            VideoPlayer.BindingContext = bindingContext;
            VideoPlayer.SetBinding(Controls.CustomVideoView.IsVisibleProperty, nameof(TaskInfoViewModel.Task) + "." +
                                                                            nameof(CompletedTaskListItemViewModel.HasVideo));

            TaskName.BindingContext = bindingContext;
            TaskName.SetBinding(Label.TextProperty, nameof(TaskInfoViewModel.Task) + "." +
                                                        nameof(CompletedTaskListItemViewModel.Name));

            TaskDescription.BindingContext = bindingContext;
            TaskDescription.SetBinding(Label.TextProperty, nameof(TaskInfoViewModel.Task) + "." +
                                                               nameof(CompletedTaskListItemViewModel.Description));

            TaskDate.BindingContext = bindingContext;
            TaskDate.SetBinding(Label.TextProperty, nameof(TaskInfoViewModel.Task) + "." +
                                                        nameof(CompletedTaskListItemViewModel.DueDateString));

            MarkedDate.BindingContext = bindingContext;
            MarkedDate.SetBinding(Label.TextProperty, nameof(TaskInfoViewModel.Task) + "." +
                                                          nameof(CompletedTaskListItemViewModel.TaskMarkedString));

            MarkedDateSection.BindingContext = bindingContext;
            // The marked-date row is shown only when the Task reports IsTaskMarked, which hides
            // the MarkedDate label inside it together with the row.
            MarkedDateSection.SetBinding(StackLayout.IsVisibleProperty, nameof(TaskInfoViewModel.Task) + "." +
                                                                            nameof(CompletedTaskListItemViewModel.IsTaskMarked));

            TaskComment.BindingContext = bindingContext;
            TaskComment.SetBinding(Label.TextProperty, nameof(TaskInfoViewModel.Task) + "." +
                                                           nameof(CompletedTaskListItemViewModel.CommentString));
            TaskComment.SetBinding(Label.IsVisibleProperty, nameof(TaskInfoViewModel.Task) + "." +
                                                                nameof(CompletedTaskListItemViewModel.HasComment));

            TaskPropertyValue.BindingContext = bindingContext;
            TaskPropertyValue.SetBinding(Label.TextProperty, nameof(TaskInfoViewModel.Task) + "." +
                                                                 nameof(CompletedTaskListItemViewModel.PropertyValuesString));

            TagListView.BindingContext = bindingContext;
            TagListView.SetBinding(ListView.ItemsSourceProperty, nameof(TaskInfoViewModel.Task) + "." +
                                                                     nameof(CompletedTaskListItemViewModel.Tags));

            ActionBubble.BindingContext = bindingContext;
            // Visibility follows Task.Action while the text shows ActionBubbleCount; tapping the
            // bubble runs OpenActionsCommand, which is bound in InitializeComponent.
            ActionBubble.SetBinding(Label.IsVisibleProperty, nameof(TaskInfoViewModel.Task) + "." +
                                                                 nameof(CompletedTaskListItemViewModel.Action));
            ActionBubble.SetBinding(Label.TextProperty, nameof(TaskInfoViewModel.Task) + "." +
                                                            nameof(CompletedTaskListItemViewModel.ActionBubbleCount));

            ScoreButton.BindingContext = bindingContext;
            ScoreButton.SetBinding(ScoreButton.IsVisibleProperty, nameof(TaskInfoViewModel.Task) + "." +
                                                                  nameof(CompletedTaskListItemViewModel.IsScoreButtonVisible));
            // AuditTask receives the whole Task, while the remaining score bindings each pull a
            // single property from it.
            ScoreButton.SetBinding(ScoreButton.AuditTaskProperty, nameof(TaskInfoViewModel.Task));
            ScoreButton.SetBinding(ScoreButton.ScoreProperty, nameof(TaskInfoViewModel.Task) + "." +
                                                              nameof(CompletedTaskListItemViewModel.Score));
            ScoreButton.SetBinding(ScoreButton.ColorCalculatorProperty, nameof(TaskInfoViewModel.Task) + "." +
                                                                        nameof(CompletedTaskListItemViewModel.ScoreColorCalculator));
            ScoreButton.SetBinding(ScoreButton.ScoresProperty, nameof(TaskInfoViewModel.Task) + "." +
                                                               nameof(CompletedTaskListItemViewModel.Scores));

            PictureProofImage.BindingContext = bindingContext;
            PictureProofImage.SetBinding(Image.IsVisibleProperty, nameof(TaskInfoViewModel.Task) + "." +
                                                                  nameof(CompletedTaskListItemViewModel.HasPictureProof));
            PictureProofImage.SetBinding(Image.SourceProperty, nameof(TaskInfoViewModel.Task) + "." +
                                                              nameof(CompletedTaskListItemViewModel.PictureProof));

            UnauthorizedDeviceIndicatorLabel.BindingContext = bindingContext;
            // Shares the IsScoreButtonVisible condition with the score button, so the label and
            // the button are shown or hidden together.
            UnauthorizedDeviceIndicatorLabel.SetBinding(Label.IsVisibleProperty, nameof(TaskInfoViewModel.Task) + "." +
                                                                                 nameof(CompletedTaskListItemViewModel.IsScoreButtonVisible));
        }

        /// <summary>
        /// Passes the new score as the parameter of DisplayCapturePictureCommand. Nothing runs when
        /// the context is not a TaskInfoViewModel or when the command is null.
        /// </summary>
        private void OnScoreChanged(object? sender, AuditScoreChangedEventArgs e)
        {
            if (BindingContext is TaskInfoViewModel viewModel)
            {
                viewModel.DisplayCapturePictureCommand?.Execute(e.Score);
            }
        }

		/// <summary>
		/// Builds a trigger that compares Task.TaskStatus on the button's binding context with the
		/// given status. While they are equal, it sets the button's background to the given colour.
		/// </summary>
		private static DataTrigger StatusTrigger(TaskStatusEnum status, Color backgroundColor)
		{
			var trigger = new DataTrigger(typeof(Button))
			{
				Binding = new Binding("Task.TaskStatus"),
				Value = status
			};
			// The setter targets only the background, so once the status no longer matches, the
			// trigger restores the button's previous colour.
			trigger.Setters.Add(new Setter { Property = BackgroundColorProperty, Value = backgroundColor });
			return trigger;
		}
    }
}
