// Stand-in for Syncfusion's SfComboBox (Syncfusion.SfComboBox.XForms): a plain Xamarin.Forms view with only the members this app uses.
using System.Collections;
using Xamarin.Forms;

namespace Syncfusion.XForms.ComboBox
{
    /// <summary>A drop-down picker: a tap on the shown item opens the list of DataSource; a tap on an entry selects it.</summary>
    public class SfComboBox : ContentView
    {
        public static readonly BindableProperty DataSourceProperty =
            BindableProperty.Create(nameof(DataSource), typeof(IEnumerable), typeof(SfComboBox), default(IEnumerable),
                propertyChanged: (b, o, n) => ((SfComboBox)b).UpdateItems());

        public static readonly BindableProperty SelectedItemProperty =
            BindableProperty.Create(nameof(SelectedItem), typeof(object), typeof(SfComboBox), default(object), BindingMode.TwoWay,
                propertyChanged: (b, o, n) => ((SfComboBox)b).UpdateSelection());

        public static readonly BindableProperty DisplayMemberPathProperty =
            BindableProperty.Create(nameof(DisplayMemberPath), typeof(string), typeof(SfComboBox), default(string),
                propertyChanged: (b, o, n) => ((SfComboBox)b).UpdateItems());

        /// <summary>
        /// SelectedValuePath is stored but never read, and this stub has no SelectedValue.
        /// </summary>
        public static readonly BindableProperty SelectedValuePathProperty =
            BindableProperty.Create(nameof(SelectedValuePath), typeof(string), typeof(SfComboBox), default(string));

        /// <summary>
        /// IsEditableMode and ShowBorder are only stored: there is no text entry and no border,
        /// unlike Syncfusion, where editable mode lets the user type and ShowBorder draws a border.
        /// </summary>
        public static readonly BindableProperty IsEditableModeProperty =
            BindableProperty.Create(nameof(IsEditableMode), typeof(bool), typeof(SfComboBox), false);

        public static readonly BindableProperty ShowBorderProperty =
            BindableProperty.Create(nameof(ShowBorder), typeof(bool), typeof(SfComboBox), true);

        readonly Label selection;
        readonly StackLayout items;

        public SfComboBox()
        {
            selection = new Label { VerticalTextAlignment = TextAlignment.Center };
            var tap = new TapGestureRecognizer();
            tap.Tapped += (s, e) =>
            {
                if (IsEnabled)
                {
                    items.IsVisible = !items.IsVisible;
                }
            };
            selection.GestureRecognizers.Add(tap);
            // The list opens inside the layout below the shown item, pushing later views down, not
            // in a pop-up drop-down as in Syncfusion.
            items = new StackLayout { IsVisible = false };
            Content = new StackLayout { Spacing = 0, Children = { selection, items } };
        }

        public IEnumerable DataSource
        {
            get => (IEnumerable)GetValue(DataSourceProperty);
            set => SetValue(DataSourceProperty, value);
        }

        public object SelectedItem
        {
            get => GetValue(SelectedItemProperty);
            set => SetValue(SelectedItemProperty, value);
        }

        public string DisplayMemberPath
        {
            get => (string)GetValue(DisplayMemberPathProperty);
            set => SetValue(DisplayMemberPathProperty, value);
        }

        public string SelectedValuePath
        {
            get => (string)GetValue(SelectedValuePathProperty);
            set => SetValue(SelectedValuePathProperty, value);
        }

        public bool IsEditableMode
        {
            get => (bool)GetValue(IsEditableModeProperty);
            set => SetValue(IsEditableModeProperty, value);
        }

        public bool ShowBorder
        {
            get => (bool)GetValue(ShowBorderProperty);
            set => SetValue(ShowBorderProperty, value);
        }

        void UpdateItems()
        {
            items.Children.Clear();
            if (DataSource != null)
            {
                foreach (var item in DataSource)
                {
                    var entry = new Label { Text = GetDisplayText(item) };
                    var tap = new TapGestureRecognizer();
                    tap.Tapped += (s, e) =>
                    {
                        SelectedItem = item;
                        items.IsVisible = false;
                    };
                    entry.GestureRecognizers.Add(tap);
                    items.Children.Add(entry);
                }
            }
            UpdateSelection();
        }

        void UpdateSelection()
        {
            selection.Text = GetDisplayText(SelectedItem);
        }

        string GetDisplayText(object item)
        {
            if (item == null)
            {
                return string.Empty;
            }
            var property = string.IsNullOrEmpty(DisplayMemberPath) ? null : item.GetType().GetProperty(DisplayMemberPath);
            var value = property == null ? item : property.GetValue(item);
            return value?.ToString() ?? string.Empty;
        }
    }
}
