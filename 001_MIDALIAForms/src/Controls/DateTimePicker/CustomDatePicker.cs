/*
 * Stacks a small grey caption above a TranslatedDatePicker. The picker's format, height, minimum
 * date and date are bound to this control's own properties, with the control as the source.
 * PickedDate is two-way at both ends: a date the user picks flows through the picker into
 * PickedDate and on to whatever is bound to it, and a PickedDate set in code moves the picker.
 */
using System;
using MIDALIA.Forms.Classes;
using Xamarin.Forms;

namespace MIDALIA.Forms.Controls.DateTimePicker
{
    /// <summary>
    /// A date picker under a caption.
    /// </summary>
    public class CustomDatePicker : ContentView
    {
        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(CustomDatePicker));

        /// <summary>
        /// "d" is the standard short date pattern of the current culture.
        /// </summary>
        public static readonly BindableProperty FormatStringProperty = BindableProperty.Create(nameof(FormatString), typeof(string), typeof(CustomDatePicker), "d");

        /// <summary>
        /// -1 is the Xamarin.Forms default for HeightRequest, meaning no requested height, so the
        /// picker sizes itself until PickerHeight is set.
        /// </summary>
        public static readonly BindableProperty PickerHeightProperty = BindableProperty.Create(nameof(PickerHeight), typeof(double), typeof(CustomDatePicker), -1d);

        /// <summary>
        /// This default is evaluated once, when the static field is initialised, so it is the day
        /// the type was first used rather than the day each control is created.
        /// </summary>
        public static readonly BindableProperty PickedDateProperty = BindableProperty.Create(nameof(PickedDate), typeof(DateTime), typeof(CustomDatePicker), DateTime.Today, BindingMode.TwoWay);

        /// <summary>
        /// This matches the DatePicker's own default minimum, so the picker keeps its usual range
        /// until MinimumDate is set.
        /// </summary>
        public static readonly BindableProperty MinimumDateProperty = BindableProperty.Create(nameof(MinimumDate), typeof(DateTime), typeof(CustomDatePicker), new DateTime(1900, 1, 1));

        public CustomDatePicker()
        {
            var label = new Label
            {
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                TextColor = ResourceHelper.GetValueFromResources<Color>("DarkGreyColor")
            };
            label.SetBinding(Label.TextProperty, new Binding(nameof(Text), source: this));

            var picker = new TranslatedDatePicker();
            picker.SetBinding(DatePicker.FormatProperty, new Binding(nameof(FormatString), source: this));
            picker.SetBinding(HeightRequestProperty, new Binding(nameof(PickerHeight), source: this));
            picker.SetBinding(DatePicker.MinimumDateProperty, new Binding(nameof(MinimumDate), source: this));
            picker.SetBinding(DatePicker.DateProperty, new Binding(nameof(PickedDate), BindingMode.TwoWay, source: this));

            Content = new StackLayout { Spacing = 0, Children = { label, picker } };
        }

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        public string FormatString
        {
            get => (string)GetValue(FormatStringProperty);
            set => SetValue(FormatStringProperty, value);
        }

        public double PickerHeight
        {
            get => (double)GetValue(PickerHeightProperty);
            set => SetValue(PickerHeightProperty, value);
        }

        public DateTime PickedDate
        {
            get => (DateTime)GetValue(PickedDateProperty);
            set => SetValue(PickedDateProperty, value);
        }

        public DateTime MinimumDate
        {
            get => (DateTime)GetValue(MinimumDateProperty);
            set => SetValue(MinimumDateProperty, value);
        }
    }
}
