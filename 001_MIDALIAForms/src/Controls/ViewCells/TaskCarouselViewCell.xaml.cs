/*
 * Builds, in code, a carousel card for one task: a grid whose left column holds the task's
 * property list and whose right column shows its picture with name, description and status texts
 * laid over the lower part. Plain paths such as Name and HasFeatures resolve on the task set as
 * BindingContext, while bindings whose Source is the cell read the commands and widths the page
 * assigns to the cell.
 */
using MIDALIA.Core.Interfaces.Tasks;
using MIDALIA.Forms.Classes;
using MIDALIA.Forms.Controls.TaskProperties;
using Syncfusion.XForms.Buttons;
using System;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MIDALIA.Forms.Controls.ViewCells
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class TaskCarouselViewCell : ViewCell
    {
        /// <summary>
        /// Refers to the cell itself and serves as the Source for bindings that must read the
        /// cell's bindable properties instead of the task in BindingContext.
        /// </summary>
        private TaskCarouselViewCell TaskViewCell;
        private Grid grid;
        private TaskPropertyPopupListView PropertyPopupList;
        private CustomImageOnline DetailImage;
        private TapGestureRecognizer ImageGesture;
        private SfButton EditButton;
        private Label TaskName;

        /// <summary>
        /// Bound by the side property list as its popup command through the cell, so the
        /// page supplies the handler and the cell holds no logic.
        /// </summary>
        public static readonly BindableProperty PropertyCommandProperty =
            BindableProperty.Create(nameof(PropertyCommand), typeof(ICommand), typeof(TaskCarouselViewCell), null, propertyChanged: null);

        public ICommand PropertyCommand
        {
            set { SetValue(PropertyCommandProperty, value); }
            get { return (ICommand)GetValue(PropertyCommandProperty); }
        }

        /// <summary>
        /// Run by a tap on the picture, passing the bound task.
        /// </summary>
        public static readonly BindableProperty DetailCommandProperty =
            BindableProperty.Create(nameof(DetailCommand), typeof(ICommand), typeof(TaskCarouselViewCell), null, propertyChanged: null);

        public ICommand DetailCommand
        {
            set { SetValue(DetailCommandProperty, value); }
            get { return (ICommand)GetValue(DetailCommandProperty); }
        }

        /// <summary>
        /// Bound to the edit button's command, which receives the whole task through the "." path
        /// as its parameter.
        /// </summary>
        public static readonly BindableProperty EditTaskCommandProperty =
            BindableProperty.Create(nameof(EditTaskCommand), typeof(ICommand), typeof(TaskCarouselViewCell));

        public ICommand EditTaskCommand
        {
            set { SetValue(EditTaskCommandProperty, value); }
            get { return (ICommand)GetValue(EditTaskCommandProperty); }
        }

        /// <summary>
        /// Shows the due date, overdue and marked texts under the description.
        /// </summary>
        public static readonly BindableProperty IsExtraInfoVisibleProperty =
            BindableProperty.Create(nameof(IsExtraInfoVisible), typeof(bool), typeof(TaskCarouselViewCell), true);

        public bool IsExtraInfoVisible
        {
            set { SetValue(IsExtraInfoVisibleProperty, value); }
            get { return (bool)GetValue(IsExtraInfoVisibleProperty); }
        }

        /// <summary>
        /// The width of the card beside the property list.
        /// </summary>
        public static readonly BindableProperty CardWidthProperty =
            BindableProperty.Create(nameof(CardWidth), typeof(GridLength), typeof(TaskCarouselViewCell), GridLength.Star);

        public GridLength CardWidth
        {
            set { SetValue(CardWidthProperty, value); }
            get { return (GridLength)GetValue(CardWidthProperty); }
        }

        /// <summary>
        /// The width of the card with its property list.
        /// </summary>
        public static readonly BindableProperty FullCardWidthProperty =
            BindableProperty.Create(nameof(FullCardWidth), typeof(double), typeof(TaskCarouselViewCell), -1d);

        public double FullCardWidth
        {
            set { SetValue(FullCardWidthProperty, value); }
            get { return (double)GetValue(FullCardWidthProperty); }
        }

        /// <summary>
        /// The width of the property list, for a task that has properties.
        /// </summary>
        public static readonly BindableProperty CardPropertyWidthProperty =
            BindableProperty.Create(nameof(CardPropertyWidth), typeof(double), typeof(TaskCarouselViewCell), 85d);

        public double CardPropertyWidth
        {
            set { SetValue(CardPropertyWidthProperty, value); }
            get { return (double)GetValue(CardPropertyWidthProperty); }
        }

        /// <summary>
        /// Builds the whole view tree at construction, so every binding already exists when the
        /// task is assigned as BindingContext.
        /// </summary>
        public TaskCarouselViewCell()
        {
		    InitializeComponent ();
        }

        /// <summary>
        /// The card grid splits its two rows 65 to 35, and the picture spans both rows. Children
        /// added later are drawn above earlier ones, so the play glyph, the edit strip and the name
        /// panel all lie over the picture. The edit strip grid is input transparent without
        /// cascading, so taps on its empty area reach the picture while its button still takes
        /// taps. The play glyph is input transparent, so taps on it also reach the picture.
        /// </summary>
        private void InitializeComponent()
        {
            TaskViewCell = this;
            grid = new Grid();
            PropertyPopupList = new TaskPropertyPopupListView();
            DetailImage = new CustomImageOnline();
            ImageGesture = new TapGestureRecognizer();
            EditButton = new SfButton();
            TaskName = new Label();

            var detailGrid = new Grid();
            var TapImage = new Button();
            var stackGrid = new Grid();
            var TaskNameStackLayout = new StackLayout();
            var TaskNameGreenImage = new Label();
            var TaskNameGreenText = new Label();
            var taskNameGrid = new StackLayout();
            var detailScrollView = new ScrollView();
            var taskInfoStackLayout = new StackLayout();
            var TaskDescription = new Label();
            var TaskExtraInfoStackLayout = new StackLayout();
            var TaskDueDateLabel = new Label();
            var TaskOverDueLabel = new Label();
            var TaskEditedTextGrid = new Label();
            var TaskCommentLabel = new Label();
            var TaskPropertyLabel = new Label();

            grid.ColumnSpacing = 0;
            grid.HeightRequest = 500;
            grid.HorizontalOptions = LayoutOptions.CenterAndExpand;
            grid.VerticalOptions = LayoutOptions.FillAndExpand;

            var propertyColumn = new ColumnDefinition();
            propertyColumn.SetBinding(ColumnDefinition.WidthProperty, new Binding
            {
                Path = "HasFeatures",
                Converter = (IValueConverter)Application.Current.Resources["BooleanToWidthConverter"],
                ConverterParameter = new Binding { Source = TaskViewCell, Path = nameof(TaskViewCell.CardPropertyWidth) }
            });
            grid.ColumnDefinitions.Add(propertyColumn);
            var cardColumn = new ColumnDefinition();
            cardColumn.SetBinding(ColumnDefinition.WidthProperty, new Binding { Source = TaskViewCell, Path = nameof(TaskViewCell.CardWidth) });
            grid.ColumnDefinitions.Add(cardColumn);

            PropertyPopupList.SetValue(Grid.ColumnProperty, 0);
            PropertyPopupList.SetBinding(VisualElement.IsVisibleProperty, new Binding { Path = "HasFeatures" });
            PropertyPopupList.SetBinding(TaskPropertyPopupListView.OpenPopupCommandProperty, new Binding { Source = TaskViewCell, Path = nameof(TaskViewCell.PropertyCommand) });
            PropertyPopupList.SetBinding(TaskPropertyPopupListView.PropertiesSourceProperty, new Binding { Path = "PropertyList" });
            grid.Children.Add(PropertyPopupList);

            detailGrid.SetValue(Grid.ColumnProperty, 1);
            detailGrid.RowSpacing = 0;

            detailGrid.RowDefinitions.Add(new RowDefinition { Height = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("65*") });
            detailGrid.RowDefinitions.Add(new RowDefinition { Height = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("35*") });

            DetailImage.SetValue(Grid.RowProperty, 0);
            DetailImage.SetValue(Grid.RowSpanProperty, 2);
            DetailImage.SetValue(FFImageLoading.Forms.CachedImage.AspectProperty, Aspect.Fill);
            DetailImage.SetBinding(CustomImage.ImageUrlProperty, new Binding { Path = "DisplayPicture" });
            ImageGesture.SetBinding(TapGestureRecognizer.CommandProperty, new Binding { Source = TaskViewCell, Path = nameof(TaskViewCell.DetailCommand) });
            ImageGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding { Path = "." });
            DetailImage.GestureRecognizers.Add(ImageGesture);
            detailGrid.Children.Add(DetailImage);

            TapImage.SetValue(Grid.RowProperty, 0);
            TapImage.SetValue(Grid.RowSpanProperty, 2);
            TapImage.SetValue(VisualElement.BackgroundColorProperty, Color.Transparent);
            TapImage.FontFamily = (string)Application.Current.Resources["MaterialFontFamily"];
            TapImage.FontSize = 64;
            TapImage.HorizontalOptions = LayoutOptions.Center;
            TapImage.InputTransparent = true;
            TapImage.SetBinding(VisualElement.IsVisibleProperty, new Binding { Path = "HasVideo" });
            TapImage.Text = "\uE039";
            TapImage.TextColor = Color.White;
            TapImage.VerticalOptions = LayoutOptions.Center;
            detailGrid.Children.Add(TapImage);

            stackGrid.SetValue(Grid.RowProperty, 0);
            stackGrid.SetValue(Layout.CascadeInputTransparentProperty, false);
            stackGrid.SetValue(VisualElement.InputTransparentProperty, true);
            stackGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("*") });

            EditButton.SetValue(Grid.ColumnProperty, 1);
            EditButton.SetValue(Xamarin.Forms.View.MarginProperty, new Thickness(0, 20, 20, 0));
            EditButton.SetValue(SfButton.PaddingProperty, new Thickness(0));
            EditButton.SetValue(SfButton.BackgroundColorProperty, Color.Transparent);
            EditButton.SetBinding(SfButton.CommandProperty, new Binding { Source = TaskViewCell, Path = nameof(TaskViewCell.EditTaskCommand) });
            EditButton.SetBinding(SfButton.CommandParameterProperty, new Binding { Path = "." });
            EditButton.HorizontalOptions = LayoutOptions.EndAndExpand;
            EditButton.IsVisible = false;
            EditButton.VerticalOptions = LayoutOptions.StartAndExpand;
            EditButton.WidthRequest = 200;

            TaskNameStackLayout.SetValue(Xamarin.Forms.View.HorizontalOptionsProperty, LayoutOptions.End);
            TaskNameStackLayout.SetValue(StackLayout.OrientationProperty, StackOrientation.Horizontal);
            TaskNameStackLayout.SetValue(Xamarin.Forms.View.VerticalOptionsProperty, LayoutOptions.Center);

            TaskNameGreenImage.FontFamily = (string)Application.Current.Resources["MaterialFontFamily"];
            TaskNameGreenImage.FontSize = Device.GetNamedSize(NamedSize.Large, TaskNameGreenImage);
            TaskNameGreenImage.HorizontalOptions = LayoutOptions.EndAndExpand;
            TaskNameGreenImage.Text = "\uE3C9";
            TaskNameGreenImage.TextColor = (Color)Application.Current.Resources["GreenColor"];
            TaskNameGreenImage.VerticalOptions = LayoutOptions.CenterAndExpand;
            TaskNameStackLayout.Children.Add(TaskNameGreenImage);

            TaskNameGreenText.FontFamily = (string)Application.Current.Resources["RobotoLight"];
            TaskNameGreenText.HorizontalOptions = LayoutOptions.EndAndExpand;
            TaskNameGreenText.Text = (string)((IMarkupExtension)new TranslateExtension { Text = "EDIT_TASK_INFO_TITLE" }).ProvideValue(null);
            TaskNameGreenText.TextColor = (Color)Application.Current.Resources["GreenColor"];
            TaskNameGreenText.VerticalOptions = LayoutOptions.CenterAndExpand;
            TaskNameStackLayout.Children.Add(TaskNameGreenText);

            EditButton.SetValue(SfButton.ContentProperty, TaskNameStackLayout);
            stackGrid.Children.Add(EditButton);

            detailGrid.Children.Add(stackGrid);

            taskNameGrid.SetValue(Grid.RowProperty, 1);
            taskNameGrid.Padding = new Thickness(20, 15);
            taskNameGrid.SetValue(VisualElement.BackgroundColorProperty, (Color)Application.Current.Resources["TransparentBlackColor"]);
            taskNameGrid.SetValue(Xamarin.Forms.View.VerticalOptionsProperty, LayoutOptions.End);

            TaskName.FontFamily = (string)Application.Current.Resources["RobotoBold"];
            TaskName.FontSize = Device.GetNamedSize(NamedSize.Large, TaskName);
            TaskName.SetBinding(Label.TextProperty, new Binding { Path = "Name" });
            TaskName.TextColor = Color.White;
            taskInfoStackLayout.Children.Add(TaskName);

            TaskDescription.FontFamily = (string)Application.Current.Resources["RobotoLight"];
            TaskDescription.FontSize = Device.GetNamedSize(NamedSize.Small, TaskDescription);
            TaskDescription.SetBinding(VisualElement.IsVisibleProperty, new Binding { Path = "Description", Converter = (IValueConverter)Application.Current.Resources["StringIsNullOrEmptyConverter"], ConverterParameter = "False" });
            TaskDescription.SetBinding(Label.TextProperty, new Binding { Path = "Description" });
            TaskDescription.TextColor = Color.White;
            taskInfoStackLayout.Children.Add(TaskDescription);

            TaskExtraInfoStackLayout.SetBinding(VisualElement.IsVisibleProperty, new Binding { Source = TaskViewCell, Path = nameof(TaskViewCell.IsExtraInfoVisible) });
            TaskExtraInfoStackLayout.SetValue(StackLayout.OrientationProperty, StackOrientation.Horizontal);

            TaskDueDateLabel.FontFamily = (string)Application.Current.Resources["RobotoLight"];
            TaskDueDateLabel.FontSize = Device.GetNamedSize(NamedSize.Small, TaskDueDateLabel);
            TaskDueDateLabel.SetBinding(Label.TextProperty, new Binding { Path = "DueDateString" });
            TaskDueDateLabel.TextColor = Color.White;
            TaskExtraInfoStackLayout.Children.Add(TaskDueDateLabel);

            TaskOverDueLabel.FontFamily = (string)Application.Current.Resources["RobotoLight"];
            TaskOverDueLabel.FontSize = Device.GetNamedSize(NamedSize.Small, TaskOverDueLabel);
            TaskOverDueLabel.SetBinding(Label.TextProperty, new Binding { Path = "OverDueString" });
            TaskOverDueLabel.TextColor = Color.White;
            TaskExtraInfoStackLayout.Children.Add(TaskOverDueLabel);

            TaskEditedTextGrid.FontFamily = (string)Application.Current.Resources["RobotoLight"];
            TaskEditedTextGrid.FontSize = Device.GetNamedSize(NamedSize.Small, TaskEditedTextGrid);
            TaskEditedTextGrid.SetBinding(VisualElement.IsVisibleProperty, new Binding { Path = "IsTaskMarked" });
            TaskEditedTextGrid.SetBinding(Label.TextProperty, new Binding { Path = "TaskMarkedString" });
            TaskEditedTextGrid.TextColor = Color.White;
            TaskExtraInfoStackLayout.Children.Add(TaskEditedTextGrid);

            taskInfoStackLayout.Children.Add(TaskExtraInfoStackLayout);

            TaskCommentLabel.FontFamily = (string)Application.Current.Resources["RobotoLight"];
            TaskCommentLabel.FontSize = Device.GetNamedSize(NamedSize.Small, TaskCommentLabel);
            TaskCommentLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding { Path = "HasComment" });
            TaskCommentLabel.SetBinding(Label.TextProperty, new Binding { Path = "CommentString" });
            TaskCommentLabel.TextColor = Color.White;
            taskInfoStackLayout.Children.Add(TaskCommentLabel);

            TaskPropertyLabel.FontFamily = (string)Application.Current.Resources["RobotoLight"];
            TaskPropertyLabel.FontSize = Device.GetNamedSize(NamedSize.Small, TaskPropertyLabel);
            TaskPropertyLabel.SetBinding(Label.TextProperty, new Binding { Path = "PropertyValuesString" });
            TaskPropertyLabel.TextColor = Color.White;
            taskInfoStackLayout.Children.Add(TaskPropertyLabel);

            detailScrollView.Content = taskInfoStackLayout;
            taskNameGrid.Children.Add(detailScrollView);
            detailGrid.Children.Add(taskNameGrid);

            grid.Children.Add(detailGrid);
            View = grid;
        }
    }
}
