/*
 * Code-behind for an audit page that builds its templates in code rather than in XAML. After the
 * XAML loads, the constructor builds grid cells for the task list, an open-fields header and a
 * score popup. Each template binds to "BindingContext.<name>" on the page, or on the element named
 * "Page", so commands and settings come from the page's view model and not from each list item.
 * Resources are looked up on the page first, then on the application.
 */
using MIDALIA.Forms.Controls.ViewCells;
using Xamarin.Forms;
using MIDALIA.Api.Models;
using Syncfusion.DataSource.Extensions;
using Syncfusion.ListView.XForms;
using Xamarin.Forms.Xaml;
using MIDALIA.Core.ViewModels.Audits;
using MIDALIA.Core.ApiHandlers;
using MIDALIA.Core.Models;
using Newtonsoft.Json;
using MIDALIA.Forms.Views.Partial;
using System.Linq;
using MIDALIA.Core.Models.Audits;
using MIDALIA.Core.Models.Actions;
using MIDALIA.Core.Models.Tasks;
using MIDALIA.Core.Extensions;
using Syncfusion.XForms.Buttons;
using Autofac;
using MIDALIA.Forms;
using MIDALIA.Forms.Views;
using Xamarin.Essentials;
using MIDALIA.Forms.Views.Audits;

namespace MIDALIA.Forms.Views.Audits
{
    using MIDALIA.Forms.Views.Partial;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    using MIDALIA.Core;
    using MIDALIA.Core.Extensions;
    using MIDALIA.Core.Models;
    using MIDALIA.Core.Models.Actions;
    using MIDALIA.Core.Models.Audits;
    using MIDALIA.Core.Models.Tasks;
    using MIDALIA.Core.ViewModels;
    using MIDALIA.Core.ViewModels.Audits;
    using MIDALIA.Core.ViewModels.Base;
    using MIDALIA.Forms.Classes;
    using MIDALIA.Forms.Controls;
    using MIDALIA.Forms.Controls.ChecklistsOpenFields;
    using MIDALIA.Forms.Controls.Popups;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AuditTaskTemplatesPage : ContentPage
    {
        public AuditTaskTemplatesPage() : base()
        {
            // This must run before the next lines, because TaskList and ScorePopup are named XAML
            // elements that are only assigned here; touching them earlier would fail with null.
            this.InitializeComponent();
            TaskList.GridItemTemplate = new DataTemplate(CreateGridItemTemplateViewCell);
            TaskList.HeaderTemplate = CreateOpenFieldsTemplate();
            // Each time the popup template is instantiated, a new ScoresTemplate builds a fresh
            // layout tied to this page.
            ScorePopup.PopupView.ContentTemplate = new DataTemplate(() => new ScoresTemplate(this).LoadDataTemplate());
        }

        /// <summary>
        /// Called by the grid for every cell it creates. Item-level data stays with the cell's own
        /// context, while the command and score bindings are pointed at the "Page" element so every
        /// cell calls the same view-model commands.
        /// </summary>
        private MobileTaskTemplateGirdItemViewCell CreateGridItemTemplateViewCell()
        {
            // Looks up the element named "Page" in this page's name scope; all bindings below use
            // it as their source, so their paths start at its BindingContext.
            object page = this.FindByName("Page");
            var viewCell = new MobileTaskTemplateGirdItemViewCell();

            viewCell.SetBinding(MobileTaskTemplateGirdItemViewCell.TaskOkCommandProperty,
                new Binding("BindingContext.TaskOkCommand", source: page));
            viewCell.SetBinding(MobileTaskTemplateGirdItemViewCell.SkipCommandProperty,
                new Binding("BindingContext.TaskSkippedCommand", source: page));
            viewCell.SetBinding(MobileTaskTemplateGirdItemViewCell.NotOkCommandProperty,
                new Binding("BindingContext.TaskNotOkCommand", source: page));
            viewCell.SetBinding(MobileTaskTemplateGirdItemViewCell.ActionCommandProperty,
                new Binding("BindingContext.ActionCommand", source: page));
            viewCell.SetBinding(MobileTaskTemplateGirdItemViewCell.OpenScorePopupProperty,
                new Binding("BindingContext.OpenScoreCommand", source: page));
            // The button's visibility follows the view model's ScoreType through a resource
            // converter; if the key is in neither resource dictionary, the converter is null and
            // ScoreType is passed through unconverted.
            viewCell.SetBinding(MobileTaskTemplateGirdItemViewCell.IsScoreButtonVisibleProperty,
                new Binding("BindingContext.ScoreType",
                    converter: (IValueConverter)FindResource("ScoreTypeVisibilityConverter"),
                    source: page));
            viewCell.SetBinding(MobileTaskTemplateGirdItemViewCell.ScoreColorCalculatorProperty,
                new Binding("BindingContext.ColorCalculator", source: page));

            return viewCell;
        }

        /// <summary>
        /// Searches page resources before application resources, so a page entry shadows an
        /// application entry with the same key; returns null when neither holds the key or a
        /// dictionary is missing.
        /// </summary>
        private object FindResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out object value))
                return value;

            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;

            return null;
        }

        /// <summary>
        /// Template showing the open fields of the audit in two columns.
        /// </summary>
        private DataTemplate CreateOpenFieldsTemplate()
        {
            return new DataTemplate(() =>
            {
                var openFields = new OpenChecklistFields();

                // Here the source is the page itself rather than the "Page" element, so the paths
                // resolve against this page's BindingContext.
                openFields.SetBinding(OpenChecklistFields.TapCommandProperty, new Binding("BindingContext.DetailCommand", source: this));
                openFields.SetBinding(OpenChecklistFields.PropertyListProperty, new Binding("BindingContext.OpenFields.PropertyList", source: this));
                openFields.SetBinding(OpenChecklistFields.ItemHeightProperty, new Binding("BindingContext.OpenFields.FieldHeight", source: this));
                // These two values are fixed, not bound: the fields are laid out in two columns
                // and are not marked as being in a slide view.
                openFields.SetValue(OpenChecklistFields.IsFromSlideViewProperty, false);
                openFields.SetValue(OpenChecklistFields.SpanCountProperty, 2);

                return openFields;
            });
        }

        private sealed partial class ScoresTemplate
        {
            /// <summary>
            /// Kept so the popup content can reach the page's named elements and its score button
            /// template factory.
            /// </summary>
            private readonly AuditTaskTemplatesPage root;

            public ScoresTemplate(AuditTaskTemplatesPage root)
            {
                this.root = root;
            }

            internal object LoadDataTemplate()
            {
                var scoresLayout = new Xamarin.Forms.StackLayout
                {
                    Padding = new Xamarin.Forms.Thickness(0),
                    VerticalOptions = Xamarin.Forms.LayoutOptions.CenterAndExpand,
                    HorizontalOptions = Xamarin.Forms.LayoutOptions.CenterAndExpand
                };

                // Scores appear in one horizontal row, each item 50 units wide with 5 units of
                // spacing around it.
                var scoresListView = new Syncfusion.ListView.XForms.SfListView
                {
                    ItemSize = 50,
                    Orientation = Syncfusion.ListView.XForms.Orientation.Horizontal,
                    ItemSpacing = new Xamarin.Forms.Thickness(5),
                    Margin = new Xamarin.Forms.Thickness(0)
                };
                // ItemsSource follows the view model's Scores collection, so the row updates when
                // that collection changes.
                scoresListView.SetBinding(
                    Syncfusion.ListView.XForms.SfListView.ItemsSourceProperty,
                    new Xamarin.Forms.Binding("BindingContext.Scores", source: root.FindByName("Page")));
                // RecycleTemplate reuses item views when scrolling, so the score button template
                // must get all of its per-item state from bindings.
                scoresListView.SetValue(
                    Syncfusion.ListView.XForms.SfListView.ListViewCachingStrategyProperty,
                    Syncfusion.ListView.XForms.ListViewCachingStrategy.RecycleTemplate);
                scoresListView.SetValue(Xamarin.Forms.Grid.ColumnSpacingProperty, 0d);
                scoresListView.SetValue(Xamarin.Forms.Layout.PaddingProperty, new Xamarin.Forms.Thickness(5));

                // The item template is built by this template's root, so its bindings reach the
                // same page.
                scoresListView.ItemTemplate = root.CreateScoreButtonTemplate();

                scoresLayout.Children.Add(scoresListView);
                return scoresLayout;
            }
        }

        private DataTemplate CreateScoreButtonTemplate()
        {
            // The style lookup runs inside the factory, so each created cell looks up
            // "ScoreButton" again. Page resources are checked first, then the application's; if
            // the key is in neither, the button keeps its default style.
            return new DataTemplate(() =>
            {
                object scoreButtonStyle = null;
                if (!Resources.TryGetValue("ScoreButton", out scoreButtonStyle))
                    Application.Current?.Resources?.TryGetValue("ScoreButton", out scoreButtonStyle);

                var scoreButton = new SfButton
                {
                    Style = scoreButtonStyle as Style
                };
                // Color and Number bind relative to each score item, while the command comes from
                // the page. A tap therefore runs TaskScoreCommand with that item's Number as its
                // parameter.
                scoreButton.SetBinding(SfButton.BackgroundColorProperty, "Color");
                scoreButton.SetBinding(SfButton.CommandProperty,
                    new Binding("BindingContext.TaskScoreCommand", source: FindByName("Page")));
                scoreButton.SetBinding(SfButton.CommandParameterProperty, "Number");
                scoreButton.HorizontalOptions = LayoutOptions.CenterAndExpand;
                scoreButton.VerticalOptions = LayoutOptions.CenterAndExpand;

                var scoreLabel = new Label
                {
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };
                scoreLabel.SetBinding(Label.TextProperty, "Number");
                scoreLabel.TextColor = Color.White;
                scoreLabel.FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label));

                // The label is the button's content, so the score number is drawn in white over
                // the item's bound background color.
                scoreButton.Content = scoreLabel;

                return new ViewCell { View = scoreButton };
            });
        }

        /// <summary>
        /// A new DataTemplate is built on every read of this property. Each row shows one line of
        /// the item's Name, cut off at the end when too long.
        /// </summary>
        private DataTemplate FilterItemTemplate => new DataTemplate(() =>
        {
            var label = new Label
            {
                VerticalTextAlignment = TextAlignment.Center,
                TextColor = Color.Black,
                FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
                VerticalOptions = LayoutOptions.CenterAndExpand,
                FontFamily = (Resources != null && Resources.TryGetValue("RobotoLight", out var font)
                    ? font
                    : Application.Current?.Resources["RobotoLight"]) as string,
                MaxLines = 1,
                LineBreakMode = LineBreakMode.TailTruncation
            };
            label.SetBinding(Label.TextProperty, nameof(FilterModel.Name));

            var grid = new Grid
            {
                RowSpacing = 1,
                Padding = new Thickness(0, 0, 10, 15),
                VerticalOptions = LayoutOptions.Center
            };
            // This sets the Grid.Column attached property on the grid itself, so it takes effect
            // only when the cell's view sits inside a parent Grid.
            Grid.SetColumn(grid, 1);
            grid.Children.Add(label);

            return new ViewCell { View = grid };
        });
    }
}
