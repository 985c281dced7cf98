/*
 * Rebuilds a grid of field views whenever PropertyList, ItemHeight or SpanCount changes; edits
 * inside the list itself trigger nothing, and only assigning a new list does. Each field view
 * takes its item as BindingContext and binds its two labels to paths under Property. Its tap
 * handler reads IsCompleted and TapCommand at tap time, so those two can change without a rebuild.
 */
using System;
using System.Collections;
using System.Windows.Input;
using MIDALIA.Forms.Classes;
using Xamarin.Forms;

namespace MIDALIA.Forms.Controls.ChecklistsOpenFields
{
    /// <summary>
    /// The open fields of a checklist in SpanCount columns, each its title and value, ItemHeight
    /// high. A tap on a field runs TapCommand with it, unless the checklist IsCompleted.
    /// </summary>
    public class OpenChecklistFields : ContentView
    {
        public static readonly BindableProperty TapCommandProperty = BindableProperty.Create(nameof(TapCommand), typeof(ICommand), typeof(OpenChecklistFields));

        public static readonly BindableProperty PropertyListProperty = BindableProperty.Create(nameof(PropertyList), typeof(IEnumerable), typeof(OpenChecklistFields),
            propertyChanged: OnFieldsChanged);

        /// <summary>
        /// A non-positive height, such as the default -1, means rows size to their content.
        /// </summary>
        public static readonly BindableProperty ItemHeightProperty = BindableProperty.Create(nameof(ItemHeight), typeof(double), typeof(OpenChecklistFields), -1d,
            propertyChanged: OnFieldsChanged);

        public static readonly BindableProperty SpanCountProperty = BindableProperty.Create(nameof(SpanCount), typeof(int), typeof(OpenChecklistFields), 1,
            propertyChanged: OnFieldsChanged);

        public static readonly BindableProperty IsFromSlideViewProperty = BindableProperty.Create(nameof(IsFromSlideView), typeof(bool), typeof(OpenChecklistFields), false);

        public static readonly BindableProperty IsCompletedProperty = BindableProperty.Create(nameof(IsCompleted), typeof(bool), typeof(OpenChecklistFields), false);

        private readonly Grid fields = new Grid { BackgroundColor = Color.White };

        public OpenChecklistFields()
        {
            Content = fields;
        }

        public ICommand TapCommand
        {
            get => (ICommand)GetValue(TapCommandProperty);
            set => SetValue(TapCommandProperty, value);
        }

        public IEnumerable PropertyList
        {
            get => (IEnumerable)GetValue(PropertyListProperty);
            set => SetValue(PropertyListProperty, value);
        }

        /// <summary>
        /// The height of a field; fields fit their text when not set.
        /// </summary>
        public double ItemHeight
        {
            get => (double)GetValue(ItemHeightProperty);
            set => SetValue(ItemHeightProperty, value);
        }

        public int SpanCount
        {
            get => (int)GetValue(SpanCountProperty);
            set => SetValue(SpanCountProperty, value);
        }

        public bool IsFromSlideView
        {
            get => (bool)GetValue(IsFromSlideViewProperty);
            set => SetValue(IsFromSlideViewProperty, value);
        }

        public bool IsCompleted
        {
            get => (bool)GetValue(IsCompletedProperty);
            set => SetValue(IsCompletedProperty, value);
        }

        private static void OnFieldsChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ((OpenChecklistFields)bindable).UpdateFields();
        }

        private void UpdateFields()
        {
            // Clears children and both definition lists first, so a rebuild never stacks onto the
            // old layout.
            fields.Children.Clear();
            fields.RowDefinitions.Clear();
            fields.ColumnDefinitions.Clear();
            // A SpanCount of zero or less counts as one column, which also keeps the modulo and
            // division below from dividing by zero.
            var span = Math.Max(1, SpanCount);
            for (var column = 0; column < span; column++)
            {
                fields.ColumnDefinitions.Add(new ColumnDefinition());
            }
            var index = 0;
            // A null list gives an empty grid with just the columns.
            foreach (var property in PropertyList ?? Array.Empty<object>())
            {
                // A row is added whenever an item starts a new line. For example, with a span of 2
                // and five items, indexes 0 to 4 land at columns 0,1,0,1,0 and rows 0,0,1,1,2,
                // giving three rows.
                if (index % span == 0)
                {
                    fields.RowDefinitions.Add(new RowDefinition { Height = ItemHeight > 0 ? new GridLength(ItemHeight) : GridLength.Auto });
                }
                fields.Children.Add(CreateField(property), index % span, index / span);
                index++;
            }
        }

        private View CreateField(object property)
        {
            var title = new Label { FontFamily = ResourceHelper.GetValueFromResources<string>("RobotoLight"), LineBreakMode = LineBreakMode.TailTruncation };
            // Paths resolve against the item set as BindingContext below, so each item must expose
            // Property with these members or the labels stay empty.
            title.SetBinding(Label.TextProperty, "Property.DisplayTitleString");
            var value = new Label { FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)), LineBreakMode = LineBreakMode.TailTruncation };
            value.SetBinding(Label.TextProperty, "Property.PropertyValueDisplay");
            var field = new StackLayout { BindingContext = property, Padding = new Thickness(20, 10), Children = { title, value } };
            var tap = new TapGestureRecognizer();
            tap.Tapped += (s, e) =>
            {
                // Checked on each tap, so IsCompleted and TapCommand may change after the fields
                // are built; CanExecute receives the same item that Execute gets.
                if (!IsCompleted && TapCommand?.CanExecute(property) == true)
                {
                    TapCommand.Execute(property);
                }
            };
            field.GestureRecognizers.Add(tap);
            return field;
        }
    }
}
