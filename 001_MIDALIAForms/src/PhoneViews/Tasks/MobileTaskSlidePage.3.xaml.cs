using MIDALIA.Api.Models.Enumerations;
using MIDALIA.Core.Models.Currencies;
using MIDALIA.Core.Models.Deeplinks.Elements;
using MIDALIA.Core.Models.Properties;
using MIDALIA.Core.Models.Tasks;
using MIDALIA.Core.ViewModels.Deeplinks;
using MIDALIA.Core.ViewModels.Features;
using MIDALIA.Core.ViewModels.Properties;
using MIDALIA.Core.ViewModels.Reports;
using MIDALIA.Core.ViewModels.Steps;
using MIDALIA.Core.ViewModels.Tasks;
using MIDALIA.Core.ViewModels.TextSnippets;
using MIDALIA.Forms.Controls.TaskProperties;
using MIDALIA.Forms.CustomViews;
using MIDALIA.Forms.Views.ElementViews;
using MIDALIA.Forms.Views.EmailReports;
using MIDALIA.Forms.Views.Steps;
using MIDALIA.Forms.Views.TaskActions;
using MIDALIA.Forms.Views.Tasks;
using Syncfusion.SfPopupLayout.XForms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MIDALIA.Forms.PhoneViews.Tasks
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MobileTaskSlidePage : ContentPage
    {
        /// <summary>
        /// Its binding context is the selected task's property list; as the Grid's last child it
        /// draws over the task card.
        /// </summary>
        private TaskPropertyPopupListView PropertyPopupList;

        /// <summary>
        /// Bindings expect a TaskSlideViewModel context; the "SelectedTask." paths re-resolve
        /// whenever the selected task changes.
        /// </summary>
        private void InitializeComponent()
        {
            var pagerLabel = new Label { HorizontalTextAlignment = TextAlignment.Center };
            pagerLabel.SetBinding(Label.TextProperty, nameof(TaskSlideViewModel.Pager));

            var filterButton = new Button();
            filterButton.SetBinding(Button.CommandProperty, nameof(TaskSlideViewModel.FilterCommand));

            var statusFilterView = new ContentView();
            statusFilterView.SetBinding(BindingContextProperty, "TaskFilterControl.TaskStatusList");

            var selectedCheckBox = new CheckBox();
            selectedCheckBox.SetBinding(CheckBox.IsCheckedProperty, "SelectedTask.IsSelected");

            var pictureImage = new Image { Aspect = Aspect.AspectFill };
            pictureImage.SetBinding(Image.SourceProperty, "SelectedTask.Picture");

            var editButton = new Button();
            editButton.SetBinding(Button.CommandProperty, nameof(TaskSlideViewModel.EditTaskCommand));
            editButton.SetBinding(IsVisibleProperty, nameof(TaskSlideViewModel.EditTaskButtonIsVisible));

            PropertyPopupList = new TaskPropertyPopupListView();
            PropertyPopupList.SetBinding(BindingContextProperty, "SelectedTask.PropertyList");

            var propertiesButton = new Button();
            propertiesButton.SetBinding(Button.CommandProperty, nameof(TaskSlideViewModel.OpenPopupCommand));
            propertiesButton.SetBinding(IsVisibleProperty, "SelectedTask.HasFeatures");

            var skippedButton = new Button();
            skippedButton.SetBinding(Button.CommandProperty, nameof(TaskSlideViewModel.TaskSkippedCommand));
            skippedButton.SetBinding(Button.CommandParameterProperty, "SelectedTask.FilterStatus");

            var notOkButton = new Button();
            notOkButton.SetBinding(Button.CommandParameterProperty, "SelectedTask.FilterStatus");
            notOkButton.SetBinding(Button.CommandProperty, nameof(TaskSlideViewModel.TaskNotOkCommand));

            var actionButton = new Button();
            actionButton.SetBinding(Button.TextProperty, "SelectedTask.ActionBubbleCount");
            actionButton.SetBinding(Button.CommandProperty, nameof(TaskSlideViewModel.ActionCommand));

            var okButton = new Button();
            okButton.SetBinding(Button.CommandParameterProperty, "SelectedTask.FilterStatus");
            okButton.SetBinding(Button.CommandProperty, nameof(TaskSlideViewModel.TaskOkCommand));

            var deepLinkButton = new Button();
            deepLinkButton.SetBinding(Button.CommandProperty, nameof(TaskSlideViewModel.DeepLinkCommand));
            deepLinkButton.SetBinding(IsVisibleProperty, nameof(TaskSlideViewModel.DeeplinkButtonVisible));

            var areaLabel = new Label();
            areaLabel.SetBinding(Label.TextProperty, "SelectedTask.AreaPath");

            var nameLabel = new Label { FontAttributes = FontAttributes.Bold };
            nameLabel.SetBinding(Label.TextProperty, "SelectedTask.Name");

            var descriptionLabel = new Label();
            descriptionLabel.SetBinding(Label.TextProperty, "SelectedTask.Description");

            var stepsView = new CollectionView();
            stepsView.SetBinding(IsVisibleProperty, "SelectedTask.HasSteps");
            stepsView.SetBinding(ItemsView.ItemsSourceProperty, "SelectedTask.Steps");

            var taskFrame = new Frame
            {
                Content = new StackLayout
                {
                    Children =
                    {
                        selectedCheckBox,
                        pictureImage,
                        new StackLayout
                        {
                            Orientation = StackOrientation.Horizontal,
                            Children = { editButton, propertiesButton }
                        },
                        new StackLayout
                        {
                            Orientation = StackOrientation.Horizontal,
                            Children = { skippedButton, notOkButton, actionButton, okButton, deepLinkButton }
                        },
                        areaLabel,
                        nameLabel,
                        descriptionLabel,
                        stepsView
                    }
                }
            };
            taskFrame.SetBinding(Frame.HasShadowProperty, "SelectedTask.IsSelected");

            Content = new Grid
            {
                Children =
                {
                    new StackLayout
                    {
                        Children =
                        {
                            new StackLayout
                            {
                                Orientation = StackOrientation.Horizontal,
                                Children = { pagerLabel, filterButton }
                            },
                            statusFilterView,
                            taskFrame
                        }
                    },
                    PropertyPopupList
                }
            };
        }
    }
}
