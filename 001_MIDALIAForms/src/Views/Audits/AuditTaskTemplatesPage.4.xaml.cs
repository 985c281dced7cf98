using MIDALIA.Forms.Helpers.Preferences;
using XamarinHelpers.Helpers;
using MIDALIA.Core.Models.Permissions;
using MIDALIA.Forms.Helpers;
using MIDALIA.Core.ViewModels.Audits;
using MIDALIA.Core.ApiHandlers;
using MIDALIA.Core.Models;
using Newtonsoft.Json;
using MIDALIA.Core.Models.Dropdowns;
using MIDALIA.Forms.Views.Partial;
using System.Linq;
using MIDALIA.Core.Models.Audits;
using MIDALIA.Core.Models.Actions;
using MIDALIA.Core.Models.Tasks;
using MIDALIA.Core.Extensions;
using XamarinHelpers.Services;

namespace MIDALIA.Forms.Views.Audits
{
    public partial class AuditTaskTemplatesPage : Xamarin.Forms.ContentPage
    {
        public AuditTaskTemplatesPage() : base()
        {
            this.InitializeComponent();
        }

        private sealed partial class ScoresTemplate
        {
            internal object LoadDataTemplate()
            {
                var scoresLayout = new Xamarin.Forms.StackLayout
                {
                    Padding = new Xamarin.Forms.Thickness(0),
                    VerticalOptions = Xamarin.Forms.LayoutOptions.CenterAndExpand,
                    HorizontalOptions = Xamarin.Forms.LayoutOptions.CenterAndExpand
                };

                // With horizontal orientation, ItemSize 50 sets each score cell's width.
                var scoresListView = new Syncfusion.ListView.XForms.SfListView
                {
                    ItemSize = 50,
                    Orientation = Syncfusion.ListView.XForms.Orientation.Horizontal,
                    ItemSpacing = new Xamarin.Forms.Thickness(5),
                    Margin = new Xamarin.Forms.Thickness(0)
                };
                // Scores is read from the data context of the element named "Page" rather than
                // from each row's own context, so every row shows the same score list as the page.
                scoresListView.SetBinding(
                    Syncfusion.ListView.XForms.SfListView.ItemsSourceProperty,
                    new Xamarin.Forms.Binding("BindingContext.Scores", source: root.FindByName("Page")));
                // RecycleTemplate lets score cells be reused and rebound as the list scrolls, so
                // per-item visuals must come from bindings only.
                scoresListView.SetValue(
                    Syncfusion.ListView.XForms.SfListView.ListViewCachingStrategyProperty,
                    Syncfusion.ListView.XForms.ListViewCachingStrategy.RecycleTemplate);
                scoresListView.SetValue(Xamarin.Forms.Grid.ColumnSpacingProperty, 0d);
                scoresListView.SetValue(Xamarin.Forms.Layout.PaddingProperty, new Xamarin.Forms.Thickness(5));

                // The item loader shares this template's root so its bindings can reach the same
                // page.
                var itemTemplateLoader = new ScoreItemTemplate
                {
                    root = root
                };
                var itemTemplate = new Xamarin.Forms.DataTemplate(itemTemplateLoader.LoadDataTemplate);
                // The loader's parentValues is set after the DataTemplate is built, which works
                // because the template only calls LoadDataTemplate when an item is realised. It is
                // ordered innermost first: item template, list view, layout, then this template's
                // own parentValues.
                itemTemplateLoader.parentValues = new object[] { itemTemplate, scoresListView, scoresLayout }
                    .Concat(parentValues)
                    .ToArray();
                scoresListView.ItemTemplate = itemTemplate;

                scoresLayout.Children.Add(scoresListView);
                return scoresLayout;
            }

            internal sealed partial class ScoreItemTemplate
            {
                internal object[] parentValues;
                internal AuditTaskTemplatesPage root;

                public ScoreItemTemplate()
                {
                }
            }
        }
    }
}
