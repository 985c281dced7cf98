using MIDALIA.Api.Models;
using MIDALIA.Core.Classes;
using MIDALIA.Core.Interfaces.Utils;
using MIDALIA.Core.Models.Actions;
using MIDALIA.Core.ViewModels.Actions;
using MIDALIA.Forms.Behaviors;
using MIDALIA.Forms.Classes;
using MIDALIA.Forms.Effects;
using MIDALIA.Forms.Views.Modals;
using MediaManager;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MIDALIA.Forms.Views.Actions
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ActionNewPage : ContentPage, IViewResizer
    {
        /// <summary>
        /// Parameterless constructor for XAML
        /// </summary>
        public ActionNewPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Template for an attached resource: its text and a delete icon that removes it.
        /// </summary>
        private DataTemplate CreateResourceItemTemplate()
        {
            // The factory runs once per displayed row, so each row gets its own labels and tap
            // recognizer.
            return new DataTemplate(() =>
            {
                var layout = new StackLayout { Orientation = StackOrientation.Horizontal };

                var textLabel = new Label { HorizontalOptions = LayoutOptions.StartAndExpand };
                textLabel.SetBinding(Label.TextProperty, nameof(ResourceModel.Text));
                layout.Children.Add(textLabel);

                var removeLabel = new Label
                {
                    Text = "\uE872",
                    FontFamily = GetResource("MaterialFontFamily") as string,
                    HorizontalOptions = LayoutOptions.End,
                    FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label))
                };

                var removeTap = new TapGestureRecognizer();
                // The item's BindingContext is the resource itself, so the command is read from
                // the page's BindingContext (the view model) via source: this, not from the row.
                removeTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.RemoveResourceCommand", source: this));
                // The path "." passes the whole bound resource as the parameter, so the view model
                // receives the item to remove rather than its text.
                removeTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                removeLabel.GestureRecognizers.Add(removeTap);
                layout.Children.Add(removeLabel);

                return layout;
            });
        }

        private object GetResource(string key)
        {
            // Page-level resources are checked first so they override application-wide ones with
            // the same key.
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;

            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;

            // With no match the label's FontFamily becomes null and the platform default font is
            // used.
            return null;
        }
    }
}
