/*
 * Builds in code a page listing completed assessments, with the selected one's instructions, tags,
 * average score and signatures beside it and a work-area filter overlay. Controls bind by name to
 * a CompletedAssessmentsViewModel, assigned as binding context after the tree is built.
 */
using System;
using System.Collections.Generic;
using MIDALIA.Core.Models.Assessments;
using MIDALIA.Core.ViewModels.Assessments;
using MIDALIA.Forms.Classes;
using MIDALIA.Forms.Controls;
using MIDALIA.Forms.Controls.Buttons;
using MIDALIA.Forms.Controls.CustomLabels;
using MIDALIA.Forms.Controls.Lists;
using MIDALIA.Forms.Controls.ProgressBar;
using Syncfusion.XForms.Accordion;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MIDALIA.Forms.Views.Assessments
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CompletedAssessmentsPage : ContentPage
    {
        CompletedAssessmentsViewModel vm = null;

        CompletedAssessmentsPage CompletedAssessments;
        Grid WorkInstructionsTile;
        SfAccordion OuterAccordion;
        Grid Footer;
        BoxView BreakLine;
        Label AvrScore;
        CompletedSignature SignatureControl;
        TreeDropdownFilter WorkAreaFilter;

        public CompletedAssessmentsPage()
        {
            InitializeComponent();
            vm = new CompletedAssessmentsViewModel();
            BindingContext = vm;
        }

        protected override void OnDisappearing()
        {
            vm.CleanResources();
        }

        /// <summary>
        /// Registers both item templates before building the layout, because the list and accordion
        /// fetch them through GetStaticResource.
        /// </summary>
        private void InitializeComponent()
        {
            CompletedAssessments = this;

            var resources = new ResourceDictionary();

            var itemTemplateLoader = new CompletedAssessmentItemTemplateLoader { root = this };
            var completedAssessmentItemTemplate = new DataTemplate(itemTemplateLoader.LoadDataTemplate);
            itemTemplateLoader.parentValues = new object[] { completedAssessmentItemTemplate, resources, this };
            resources.Add("CompletedAssessmentItemTemplate", completedAssessmentItemTemplate);

            var instructionTemplateLoader = new WorkInstructionTemplateLoader { root = this };
            var workInstructionTemplate = new DataTemplate(instructionTemplateLoader.LoadDataTemplate);
            instructionTemplateLoader.parentValues = new object[] { workInstructionTemplate, resources, this };
            resources.Add("WorkInstructionTemplate", workInstructionTemplate);

            Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.SetUseSafeArea(this, true);
            NavigationPage.SetHasBackButton(this, false);
            NavigationPage.SetHasNavigationBar(this, false);
            Resources = resources;

            var pageLayout = new AbsoluteLayout();
            AbsoluteLayout.SetLayoutBounds(pageLayout, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(pageLayout, AbsoluteLayoutFlags.SizeProportional);

            var mainGrid = new Grid
            {
                BackgroundColor = (Color)GetStaticResource("BackgroundColor"),
                RowDefinitions =
                {
                    new RowDefinition { Height = new GridLength(80) },
                    new RowDefinition { Height = GridLength.Star }
                }
            };
            AbsoluteLayout.SetLayoutBounds(mainGrid, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(mainGrid, AbsoluteLayoutFlags.SizeProportional);

            // Header with back button, title and work area selector
            var header = new Grid
            {
                Style = (Style)GetStaticResource("HeaderStyle"),
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(0.1, GridUnitType.Star) },
                    new ColumnDefinition { Width = GridLength.Star }
                }
            };
            Grid.SetRow(header, 0);

            var backButton = new BackButton();
            Grid.SetColumn(backButton, 0);
            header.Children.Add(backButton);

            var titleLayout = new StackLayout { Orientation = StackOrientation.Horizontal };
            Grid.SetColumn(titleLayout, 1);
            titleLayout.Children.Add(new TitleLabel { Text = Translate("COMPLETED_ASSESSMENTS_FOR_AREA") });

            var workAreaDropdown = new CustomDropdown();
            workAreaDropdown.SetBinding(CustomDropdown.CommandProperty, "ToggleDropdownCommand");
            workAreaDropdown.SetBinding(CustomDropdown.TextProperty, "WorkAreaFilterControl.SelectedWorkArea.Name");
            titleLayout.Children.Add(workAreaDropdown);

            header.Children.Add(titleLayout);
            mainGrid.Children.Add(header);

            var contentGrid = new Grid
            {
                Margin = new Thickness(20, 20),
                ColumnSpacing = 20,
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(0.4, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(0.6, GridUnitType.Star) }
                },
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Star },
                    new RowDefinition { Height = new GridLength(0.15, GridUnitType.Star) },
                    new RowDefinition { Height = new GridLength(0.11, GridUnitType.Star) }
                }
            };
            Grid.SetRow(contentGrid, 1);

            // List of completed assessments
            var assessmentList = new PullToRefreshList<AssessmentsModel>
            {
                BackgroundColor = Color.White
            };
            Grid.SetRow(assessmentList, 0);
            Grid.SetRowSpan(assessmentList, 3);
            Grid.SetColumn(assessmentList, 0);
            assessmentList.SetValue(PullToRefreshList<AssessmentsModel>.HasItemsProperty, true);
            assessmentList.SetBinding(PullToRefreshList<AssessmentsModel>.IsRefreshingProperty, "IsRefreshing");
            assessmentList.LinearItemTemplate = (DataTemplate)GetStaticResource("CompletedAssessmentItemTemplate");
            assessmentList.SetBinding(PullToRefreshList<AssessmentsModel>.ListItemCommandProperty, "SelectAssessmentCommand");
            assessmentList.SetBinding(PullToRefreshList<AssessmentsModel>.ListItemsSourceProperty, "CompletedAssessments");
            assessmentList.SetValue(PullToRefreshList<AssessmentsModel>.ListViewLayoutProperty, MIDALIA.Core.Enumerations.ListViewLayout.Linear);
            assessmentList.SetBinding(PullToRefreshList<AssessmentsModel>.LoadMoreCommandProperty, "LoadMoreCommand");
            assessmentList.SetValue(PullToRefreshList<AssessmentsModel>.LoadMoreOptionProperty, Syncfusion.ListView.XForms.LoadMoreOption.AutoOnScroll);
            assessmentList.SetValue(PullToRefreshList<AssessmentsModel>.NrOfItemsVisibleProperty, 6d);
            assessmentList.SetBinding(PullToRefreshList<AssessmentsModel>.RefreshCommandProperty, "RefreshCommand");
            assessmentList.SetBinding(PullToRefreshList<AssessmentsModel>.SelectedItemProperty, "SelectedAssessment");
            assessmentList.SetValue(PullToRefreshList<AssessmentsModel>.SelectionBackgroundColorProperty, Color.LightGray);
            assessmentList.SetValue(PullToRefreshList<AssessmentsModel>.SelectionListModeProperty, Syncfusion.ListView.XForms.SelectionMode.None);
            contentGrid.Children.Add(assessmentList);

            // Details of the selected assessment
            WorkInstructionsTile = new Grid
            {
                Padding = new Thickness(10),
                BackgroundColor = Color.White,
                RowDefinitions =
                {
                    new RowDefinition { Height = new GridLength(0.05, GridUnitType.Star) },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = new GridLength(0.6, GridUnitType.Star) },
                    new RowDefinition { Height = new GridLength(0.30, GridUnitType.Star) }
                }
            };
            Grid.SetRow(WorkInstructionsTile, 0);
            Grid.SetRowSpan(WorkInstructionsTile, 2);
            Grid.SetColumn(WorkInstructionsTile, 1);
            WorkInstructionsTile.SetBinding(VisualElement.IsVisibleProperty,
                new Binding("SelectedAssessment", converter: (IValueConverter)GetStaticResource("IsNullConverter"), converterParameter: "false"));

            var tileTitle = new TitleLabel { Text = Translate("COMPLETED_ASSESSMENTS") };
            Grid.SetRow(tileTitle, 0);
            WorkInstructionsTile.Children.Add(tileTitle);

            OuterAccordion = new SfAccordion
            {
                Margin = new Thickness(5)
            };
            Grid.SetRow(OuterAccordion, 2);
            OuterAccordion.SetValue(SfAccordion.AnimationEasingProperty, Syncfusion.XForms.Expander.AnimationEasing.None);
            BindableLayout.SetItemTemplate(OuterAccordion, (DataTemplate)GetStaticResource("WorkInstructionTemplate"));
            OuterAccordion.SetBinding(BindableLayout.ItemsSourceProperty, "SelectedAssessment.SkillInstructions");
            OuterAccordion.SetValue(SfAccordion.ExpandModeProperty, Syncfusion.XForms.Accordion.ExpandMode.SingleOrNone);
            OuterAccordion.HorizontalOptions = LayoutOptions.FillAndExpand;
            OuterAccordion.VerticalOptions = LayoutOptions.FillAndExpand;
            WorkInstructionsTile.Children.Add(OuterAccordion);

            var tagsScrollView = new ScrollView { HeightRequest = 70 };
            Grid.SetRow(tagsScrollView, 1);
            tagsScrollView.SetBinding(VisualElement.IsVisibleProperty, "ContainsTags");
            tagsScrollView.Orientation = ScrollOrientation.Horizontal;

            var tagList = new TagList();
            tagList.SetValue(FlexLayout.WrapProperty, FlexWrap.NoWrap);
            tagList.Margin = new Thickness(20, 0, 0, 0);
            tagList.SetBinding(BindableLayout.ItemsSourceProperty, "SelectedAssessment.Tags");
            tagsScrollView.Content = tagList;
            WorkInstructionsTile.Children.Add(tagsScrollView);

            Footer = new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition { Height = new GridLength(1) },
                    new RowDefinition { Height = new GridLength(0.15, GridUnitType.Star) }
                }
            };
            Grid.SetRow(Footer, 3);

            BreakLine = new BoxView
            {
                BackgroundColor = (Color)GetStaticResource("GreyColor"),
                WidthRequest = 1
            };
            Grid.SetRow(BreakLine, 0);
            Footer.Children.Add(BreakLine);

            var averageScoreValue = new Span();
            averageScoreValue.SetBinding(Span.TextProperty, new Binding("SelectedAssessment.AvarageScore", stringFormat: "{0:0.00}"));

            AvrScore = new Label
            {
                HorizontalOptions = LayoutOptions.End,
                VerticalTextAlignment = TextAlignment.Center,
                FormattedText = new FormattedString
                {
                    Spans =
                    {
                        new Span { Text = Translate("AVARAGE_SCORE") },
                        new Span { Text = ": " },
                        averageScoreValue
                    }
                }
            };
            Grid.SetRow(AvrScore, 1);
            Footer.Children.Add(AvrScore);

            SignatureControl = new CompletedSignature();
            Grid.SetRow(SignatureControl, 2);
            SignatureControl.SetBinding(CompletedSignature.IsSignatureVisibleProperty, "HasSignatures");
            SignatureControl.SetBinding(CompletedSignature.SelectedSignaturesProperty, "SelectedAssessment.Signatures");
            Footer.Children.Add(SignatureControl);

            WorkInstructionsTile.Children.Add(Footer);
            contentGrid.Children.Add(WorkInstructionsTile);

            // Shown while no assessment is selected
            var emptyView = new Grid { BackgroundColor = Color.White };
            Grid.SetRow(emptyView, 0);
            Grid.SetRowSpan(emptyView, 2);
            Grid.SetColumn(emptyView, 1);
            emptyView.SetBinding(VisualElement.IsVisibleProperty,
                new Binding("SelectedAssessment", converter: (IValueConverter)GetStaticResource("IsNullConverter"), converterParameter: "true"));

            emptyView.Children.Add(new EmptyView());
            contentGrid.Children.Add(emptyView);

            var generatePdfButton = new SubmitButton
            {
                Margin = new Thickness(0, 15, 0, 0),
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.End
            };
            Grid.SetColumn(generatePdfButton, 1);
            Grid.SetRow(generatePdfButton, 2);
            generatePdfButton.SetBinding(Syncfusion.XForms.Buttons.SfButton.CommandProperty, "GeneratePdfCommand");
            generatePdfButton.ButtonText = Translate("GENERAL_GENERATE_PDF_BUTTON_TITLE");
            generatePdfButton.WidthRequest = 150;
            generatePdfButton.SetBinding(SubmitButton.IsLoadingProperty, "IsLoading");
            generatePdfButton.SetBinding(VisualElement.IsVisibleProperty, "HasItems");
            contentGrid.Children.Add(generatePdfButton);

            mainGrid.Children.Add(contentGrid);

            var busyIndicator = new CustomCircularIndicator();
            Grid.SetRow(busyIndicator, 1);
            busyIndicator.SetBinding(CustomCircularIndicator.IsBusyProperty, "IsBusy");
            busyIndicator.SetBinding(VisualElement.IsVisibleProperty, "IsBusy");
            mainGrid.Children.Add(busyIndicator);

            pageLayout.Children.Add(mainGrid);

            // Work area filter overlay
            WorkAreaFilter = new TreeDropdownFilter();
            WorkAreaFilter.SetBinding(AbsoluteLayout.LayoutBoundsProperty, "WorkAreaFilterControl.Rect");
            AbsoluteLayout.SetLayoutFlags(WorkAreaFilter, AbsoluteLayoutFlags.YProportional | AbsoluteLayoutFlags.SizeProportional);
            WorkAreaFilter.SetBinding(TreeDropdownFilter.DropdownTapCommandProperty, "DropdownTapCommand");
            WorkAreaFilter.SetBinding(TreeDropdownFilter.IsDropdownOpenProperty, "IsDropdownOpen");
            WorkAreaFilter.SetBinding(TreeDropdownFilter.ItemsListProperty, "WorkAreaFilterControl.DropdownItems");
            pageLayout.Children.Add(WorkAreaFilter);

            Content = pageLayout;
        }

        private object GetStaticResource(string key)
        {
            // Page resources win; otherwise the key falls back to application resources, yielding
            // null when absent everywhere.
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;

            object appValue = null;
            Application.Current?.Resources?.TryGetValue(key, out appValue);
            return appValue;
        }

        private static string Translate(string key)
        {
            // Resolves a translation key immediately, passing no service provider to the markup
            // extension.
            return (string)((IMarkupExtension)new TranslateExtension { Text = key }).ProvideValue(null);
        }
    }
}
