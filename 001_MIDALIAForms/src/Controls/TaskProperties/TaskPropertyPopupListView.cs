/*
 * Wraps a Syncfusion SfListView whose source, orientation and tap action come from this control's
 * bindable properties. Each item is drawn by CreateProperty, which binds the title and display
 * value into the item's Property member. A tap passes the item itself to OpenPopupCommand.
 * Selection is off, so a tap leaves no highlight and only the command reacts.
 */
using System.Collections;
using System.Windows.Input;
using MIDALIA.Forms.Classes;
using Syncfusion.ListView.XForms;
using Xamarin.Forms;
using SelectionMode = Syncfusion.ListView.XForms.SelectionMode;

namespace MIDALIA.Forms.Controls.TaskProperties
{
    /// <summary>
    /// The strip of a task's properties, each its title and value, along ListOrientation; a tap on
    /// one runs OpenPopupCommand with it, to open its editor.
    /// </summary>
    public class TaskPropertyPopupListView : ContentView
    {
        public static readonly BindableProperty PropertiesSourceProperty = BindableProperty.Create(nameof(PropertiesSource), typeof(IEnumerable), typeof(TaskPropertyPopupListView));

        public static readonly BindableProperty OpenPopupCommandProperty = BindableProperty.Create(nameof(OpenPopupCommand), typeof(ICommand), typeof(TaskPropertyPopupListView));

        public static readonly BindableProperty ListOrientationProperty = BindableProperty.Create(nameof(ListOrientation), typeof(Orientation), typeof(TaskPropertyPopupListView), Orientation.Vertical);

        public TaskPropertyPopupListView()
        {
            // ItemSize 85 is each item's extent along the list's direction: its height when the
            // list is vertical, its width when it is horizontal.
            var list = new SfListView { ItemSize = 85, SelectionMode = SelectionMode.None, ItemTemplate = new DataTemplate(CreateProperty) };
            list.SetBinding(SfListView.ItemsSourceProperty, new Binding(nameof(PropertiesSource), source: this));
            list.SetBinding(SfListView.OrientationProperty, new Binding(nameof(ListOrientation), source: this));
            list.ItemTapped += (s, e) =>
            {
                // The == true check treats a null command as no action, and calling CanExecute
                // with the tapped item lets the command refuse it.
                if (OpenPopupCommand?.CanExecute(e.ItemData) == true)
                {
                    OpenPopupCommand.Execute(e.ItemData);
                }
            };
            Content = list;
        }

        public IEnumerable PropertiesSource
        {
            get => (IEnumerable)GetValue(PropertiesSourceProperty);
            set => SetValue(PropertiesSourceProperty, value);
        }

        public ICommand OpenPopupCommand
        {
            get => (ICommand)GetValue(OpenPopupCommandProperty);
            set => SetValue(OpenPopupCommandProperty, value);
        }

        public Orientation ListOrientation
        {
            get => (Orientation)GetValue(ListOrientationProperty);
            set => SetValue(ListOrientationProperty, value);
        }

        /// <summary>
        /// Static, and run once for each item view the list creates; the paths assume each item has
        /// a Property object with DisplayTitleString and PropertyValueDisplay.
        /// </summary>
        private static View CreateProperty()
        {
            // The title may wrap to two lines before it truncates with an ellipsis, while the
            // value truncates on a single line.
            var title = new Label { FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)), HorizontalTextAlignment = TextAlignment.Center, MaxLines = 2, LineBreakMode = LineBreakMode.TailTruncation };
            title.SetBinding(Label.TextProperty, "Property.DisplayTitleString");
            var value = new Label { FontFamily = ResourceHelper.GetValueFromResources<string>("RobotoBold"), HorizontalTextAlignment = TextAlignment.Center, LineBreakMode = LineBreakMode.TailTruncation };
            value.SetBinding(Label.TextProperty, "Property.PropertyValueDisplay");
            return new StackLayout { Padding = 5, BackgroundColor = Color.White, VerticalOptions = LayoutOptions.Center, Children = { title, value } };
        }
    }
}
