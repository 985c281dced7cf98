/*
 * Builds a task page in code with an app bar over a scroll view showing the selected task's
 * picture, properties, buttons, details and steps, all bound by path to the binding context. An
 * empty view shows when no task is selected, and two nested popup layouts wrap everything.
 */
using MIDALIA.Forms.Controls.TaskProperties;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MIDALIA.Api.Models.Enumerations;
using MIDALIA.Forms.Controls;
using MIDALIA.Forms.Controls.AppBars;
using MIDALIA.Forms.Controls.Buttons;
using MIDALIA.Forms.Controls.CustomLabels;
using Syncfusion.XForms.Buttons;
using MIDALIA.Forms.Controls.ViewCells;
using Syncfusion.XForms.PopupLayout;

namespace MIDALIA.Forms.PhoneViews.Tasks
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MobileTaskSlidePage : ContentPage
    {
        private TaskPropertyPopupListView PropertyPopupList;

        public MobileTaskSlidePage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The steps template goes into the page resources first because LookupResource fetches it
        /// by key further down; all other keys fall back to application resources.
        /// </summary>
        private void InitializeComponent() {
            var stepsTemplate = CreateStepInstructionTemplate();
            var resources = new ResourceDictionary();
            resources.Add("StepsTemplate", stepsTemplate);
            Resources = resources;
            SetValue(global::Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.UseSafeAreaProperty, true);
            SetValue(NavigationPage.HasNavigationBarProperty, false);

            var scrollLayout = new Grid();
            scrollLayout.RowDefinitions.Add(new RowDefinition { Height = new GridLength(60) });
            scrollLayout.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            var appBar = new CustomFilterAppBar<TaskStatusEnum>();
            Grid.SetRow(appBar, 0);
            appBar.SetBinding(CustomFilterAppBar<TaskStatusEnum>.TitleTextProperty, "Pager");
            appBar.SetBinding(CustomFilterAppBar<TaskStatusEnum>.FilterCommandProperty, "FilterCommand");
            appBar.SetBinding(CustomFilterAppBar<TaskStatusEnum>.StatusesProperty, "TaskFilterControl.TaskStatusList");
            appBar.SetValue(CustomFilterAppBar<TaskStatusEnum>.HasBackButtonProperty, true);
            appBar.SetValue(CustomFilterAppBar<TaskStatusEnum>.IsFilterVisibleProperty, true);
            scrollLayout.Children.Add(appBar);

            var mainScrollView = new ScrollView();
            mainScrollView.SetBinding(VisualElement.IsVisibleProperty, "SelectedTask.IsSelected");
            Grid.SetRow(mainScrollView, 1);

            var featureToLengthConverter = (IValueConverter)LookupResource("FeatureToLenghtConverter");
            var gridMain = new Grid();
            gridMain.RowDefinitions.Add(new RowDefinition { Height = new GridLength(240) });
            var propertiesRow = new RowDefinition();
            propertiesRow.SetBinding(RowDefinition.HeightProperty, new Binding("SelectedTask.HasFeatures", converter: featureToLengthConverter, converterParameter: "105"));
            gridMain.RowDefinitions.Add(propertiesRow);
            var spacingRow = new RowDefinition();
            spacingRow.SetBinding(RowDefinition.HeightProperty, new Binding("SelectedTask.HasFeatures", converter: featureToLengthConverter, converterParameter: "20"));
            gridMain.RowDefinitions.Add(spacingRow);
            gridMain.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            gridMain.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            var absoluteLayout = new AbsoluteLayout();
            Grid.SetRow(absoluteLayout, 0);

            var predecessorImage = new global::MIDALIA.Forms.Controls.CustomImage();
            AbsoluteLayout.SetLayoutBounds(predecessorImage, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(predecessorImage, AbsoluteLayoutFlags.All);
            predecessorImage.SetBinding(global::MIDALIA.Forms.Controls.CustomImage.ImageUrlProperty, "SelectedTask.Picture");
            predecessorImage.SetValue(global::FFImageLoading.Forms.CachedImage.AspectProperty, Aspect.AspectFill);
            var slideDetailTap = new TapGestureRecognizer();
            slideDetailTap.SetBinding(TapGestureRecognizer.CommandProperty, "SlideDetailCommand");
            predecessorImage.GestureRecognizers.Add(slideDetailTap);
            var swipeRight = new SwipeGestureRecognizer();
            swipeRight.Direction = SwipeDirection.Right;
            swipeRight.SetBinding(SwipeGestureRecognizer.CommandProperty, "SelectionChangedCommand");
            swipeRight.CommandParameter = "Right";
            predecessorImage.GestureRecognizers.Add(swipeRight);
            var swipeLeft = new SwipeGestureRecognizer();
            swipeLeft.Direction = SwipeDirection.Left;
            swipeLeft.SetBinding(SwipeGestureRecognizer.CommandProperty, "SelectionChangedCommand");
            swipeLeft.CommandParameter = "Left";
            predecessorImage.GestureRecognizers.Add(swipeLeft);
            absoluteLayout.Children.Add(predecessorImage);

            var editButton = new EditButton();
            AbsoluteLayout.SetLayoutBounds(editButton, new Rectangle(0.95, 0.9, 0.1, 0.15));
            AbsoluteLayout.SetLayoutFlags(editButton, AbsoluteLayoutFlags.All);
            editButton.SetValue(EditButton.OverlayColorProperty, Color.Black);
            editButton.SetBinding(SfButton.CommandProperty, "EditTaskCommand");
            editButton.SetBinding(VisualElement.IsVisibleProperty, "EditTaskButtonIsVisible");
            absoluteLayout.Children.Add(editButton);
            gridMain.Children.Add(absoluteLayout);

            PropertyPopupList = new TaskPropertyPopupListView();
            PropertyPopupList.SetValue(TaskPropertyPopupListView.ListOrientationProperty, global::Syncfusion.ListView.XForms.Orientation.Horizontal);
            Grid.SetRow(PropertyPopupList, 1);
            PropertyPopupList.SetBinding(TaskPropertyPopupListView.PropertiesSourceProperty, "SelectedTask.PropertyList");
            PropertyPopupList.SetBinding(TaskPropertyPopupListView.OpenPopupCommandProperty, "OpenPopupCommand");
            PropertyPopupList.SetBinding(VisualElement.IsVisibleProperty, "SelectedTask.HasFeatures");
            gridMain.Children.Add(PropertyPopupList);

            var buttonsLayout = new StackLayout();
            Grid.SetRow(buttonsLayout, 2);
            buttonsLayout.Margin = new Thickness(20, 20);
            buttonsLayout.HorizontalOptions = LayoutOptions.Start;
            buttonsLayout.Spacing = 10;
            buttonsLayout.Orientation = StackOrientation.Horizontal;
            var buttonsTrigger = new DataTrigger(typeof(StackLayout));
            buttonsTrigger.Binding = new Binding("SelectedTask.HasFeatures");
            buttonsTrigger.Value = "False";
            buttonsTrigger.Setters.Add(new Setter { Property = Grid.RowProperty, Value = 1 });
            buttonsLayout.Triggers.Add(buttonsTrigger);

            var skipButton = new SkipButton();
            skipButton.SetValue(SkipButton.IsSkippedTextVisibleProperty, false);
            skipButton.SetBinding(SkipButton.CommandProperty, "TaskSkippedCommand");
            skipButton.SetBinding(SkipButton.FilterStatusProperty, "SelectedTask.FilterStatus");
            skipButton.ButtonColor = (Color)LookupResource("GreyColor");
            buttonsLayout.Children.Add(skipButton);

            var thumbDownButton = new ThumbDownButton();
            thumbDownButton.Style = (Style)LookupResource("RoundButtonLarge");
            thumbDownButton.ButtonColor = (Color)LookupResource("RedColor");
            thumbDownButton.SetBinding(ThumbDownButton.StatusProperty, "SelectedTask.FilterStatus");
            thumbDownButton.SetBinding(SfButton.CommandProperty, "TaskNotOkCommand");
            buttonsLayout.Children.Add(thumbDownButton);

            var actionButton = new ActionButton();
            actionButton.Style = (Style)LookupResource("RoundButtonLarge");
            actionButton.BorderColor = (Color)LookupResource("OrangeColor");
            actionButton.SetBinding(ActionButton.ActionBubbleCountProperty, "SelectedTask.ActionBubbleCount");
            actionButton.SetBinding(SfButton.CommandProperty, "ActionCommand");
            buttonsLayout.Children.Add(actionButton);

            var thumbUpButton = new ThumbUpButton();
            thumbUpButton.Style = (Style)LookupResource("RoundButtonLarge");
            thumbUpButton.BorderColor = (Color)LookupResource("GreenColor");
            thumbUpButton.SetBinding(ThumbUpButton.StatusProperty, "SelectedTask.FilterStatus");
            thumbUpButton.SetBinding(SfButton.CommandProperty, "TaskOkCommand");
            buttonsLayout.Children.Add(thumbUpButton);

            var deeplinkButton = new DeepLinkButton();
            deeplinkButton.SetBinding(SfButton.CommandProperty, "DeepLinkCommand");
            deeplinkButton.VerticalOptions = LayoutOptions.Center;
            deeplinkButton.SetBinding(VisualElement.IsVisibleProperty, "DeeplinkButtonVisible");
            buttonsLayout.Children.Add(deeplinkButton);
            gridMain.Children.Add(buttonsLayout);

            var detailsLayout = new StackLayout();
            detailsLayout.Margin = new Thickness(20, 0);
            Grid.SetRow(detailsLayout, 3);
            var detailsTrigger = new DataTrigger(typeof(StackLayout));
            detailsTrigger.Binding = new Binding("SelectedTask.HasFeatures");
            detailsTrigger.Value = "False";
            detailsTrigger.Setters.Add(new Setter { Property = Grid.RowProperty, Value = 2 });
            detailsLayout.Triggers.Add(detailsTrigger);

            var areaPathLabel = new Label();
            areaPathLabel.SetBinding(Label.TextProperty, "SelectedTask.AreaPath");
            areaPathLabel.FontFamily = (string)LookupResource("RobotoRegular");
            areaPathLabel.FontSize = 10;
            areaPathLabel.TextTransform = TextTransform.Uppercase;
            areaPathLabel.CharacterSpacing = 1;
            detailsLayout.Children.Add(areaPathLabel);

            var taskNameLabel = new Label();
            taskNameLabel.FontFamily = (string)LookupResource("RobotoMedium");
            taskNameLabel.FontSize = 20;
            taskNameLabel.Margin = new Thickness(0, 8);
            taskNameLabel.LineHeight = 1.2;
            taskNameLabel.SetBinding(Label.TextProperty, "SelectedTask.Name");
            detailsLayout.Children.Add(taskNameLabel);

            var descriptionLabel = new LightTextLabel();
            descriptionLabel.Margin = new Thickness(0, 8);
            descriptionLabel.FontSize = 14;
            descriptionLabel.FontFamily = (string)LookupResource("RobotoRegular");
            descriptionLabel.SetBinding(Label.TextProperty, "SelectedTask.Description");
            detailsLayout.Children.Add(descriptionLabel);
            gridMain.Children.Add(detailsLayout);

            var taskSlideStackLayout = new StackLayout();
            Grid.SetRow(taskSlideStackLayout, 4);
            taskSlideStackLayout.Margin = new Thickness(20, 0, 0, 0);
            taskSlideStackLayout.SetBinding(VisualElement.IsVisibleProperty, "SelectedTask.HasSteps");
            var stepsTrigger = new DataTrigger(typeof(StackLayout));
            stepsTrigger.Binding = new Binding("SelectedTask.HasFeatures");
            stepsTrigger.Value = "False";
            stepsTrigger.Setters.Add(new Setter { Property = Grid.RowProperty, Value = 3 });
            taskSlideStackLayout.Triggers.Add(stepsTrigger);

            var instructionsLabel = new Label();
            instructionsLabel.FontSize = 20;
            instructionsLabel.FontFamily = (string)LookupResource("RobotoMedium");
            instructionsLabel.Margin = new Thickness(0, 8);
            instructionsLabel.Text = "Instructions";
            taskSlideStackLayout.Children.Add(instructionsLabel);

            var stepsScrollView = new ScrollView();
            stepsScrollView.Orientation = ScrollOrientation.Horizontal;
            var stepsLayout = new StackLayout();
            stepsLayout.Orientation = StackOrientation.Horizontal;
            stepsLayout.SetBinding(BindableLayout.ItemsSourceProperty, "SelectedTask.Steps");
            BindableLayout.SetItemTemplate(stepsLayout, (DataTemplate)LookupResource("StepsTemplate"));
            stepsScrollView.Content = stepsLayout;
            taskSlideStackLayout.Children.Add(stepsScrollView);
            gridMain.Children.Add(taskSlideStackLayout);

            mainScrollView.Content = gridMain;
            scrollLayout.Children.Add(mainScrollView);

            var emptyView = new global::MIDALIA.Forms.Controls.EmptyView();
            Grid.SetRow(emptyView, 1);
            emptyView.SetBinding(VisualElement.IsVisibleProperty, new Binding("SelectedTask.IsSelected", converter: (IValueConverter)LookupResource("ReverseBooleanConverter")));
            scrollLayout.Children.Add(emptyView);

            // The property popup, on the property tile tapped.
            var propertyPopup = new SfPopupLayout { Content = scrollLayout, PopupView = new TaskPropertyPopupView() };
            propertyPopup.SetBinding(PopupLayout.IsOpenProperty, "IsPropertyPopupOpen");
            propertyPopup.PopupView.SetBinding(BindingContextProperty, "SelectedProperty");
            propertyPopup.PopupView.SetBinding(TaskPropertyPopupView.ContentBindingContextProperty, ".");

            // The action popup, on the action button tapped: a new action or comment for the task.
            var actionPopupView = new TaskCommentActionPopupView();
            actionPopupView.SetBinding(TaskCommentActionPopupView.NewActionCommandProperty, "NavigateToNewActionCommand");
            actionPopupView.SetBinding(TaskCommentActionPopupView.NewCommentCommandProperty, "NavigateToNewCommentCommand");
            var actionPopup = new SfPopupLayout { Content = propertyPopup, PopupView = actionPopupView };
            actionPopup.SetBinding(PopupLayout.IsOpenProperty, "IsActionPopupOpen");
            Content = actionPopup;
        }

        /// <summary>
        /// Page resources take precedence over application resources, and a key found in neither
        /// returns null.
        /// </summary>
        private object LookupResource(string key) {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;
            return null;
        }

        private static DataTemplate CreateStepInstructionTemplate()
        {
            return new DataTemplate(() => new StepInstructionViewCell());
        }
    }
}
