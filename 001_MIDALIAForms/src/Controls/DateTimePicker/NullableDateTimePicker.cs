/*
 * Lays out a caption, a fixed-width TranslatedDatePicker and a clear button in one row, and keeps
 * the picker in step with the nullable NullableDateTime in both directions. ShowDate pushes
 * NullableDateTime into the picker's format and date and into the clear button's visibility on
 * every change. The picker's DateSelected and Unfocused handlers write the chosen date back. The
 * clear button only runs ClearCommand; nothing here sets NullableDateTime to null.
 */
using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace MIDALIA.Forms.Controls.DateTimePicker
{
    /// <summary>
    /// A captioned date picker whose date may be empty: it shows blank while NullableDateTime is
    /// null, and its clear button runs ClearCommand. It is disabled while IsForever.
    /// </summary>
    public class NullableDateTimePicker : ContentView
    {
        /// <summary>
        /// This format is used only while a date is set; a null date swaps in a blank format
        /// instead.
        /// </summary>
        private const string DateFormat = "dd/MM/yyyy";

        public static readonly BindableProperty LabelTextProperty = BindableProperty.Create(nameof(LabelText), typeof(string), typeof(NullableDateTimePicker));

        public static readonly BindableProperty NullableDateTimeProperty = BindableProperty.Create(nameof(NullableDateTime), typeof(DateTime?), typeof(NullableDateTimePicker), null, BindingMode.TwoWay, propertyChanged: (b, o, n) => ((NullableDateTimePicker)b).ShowDate());

        /// <summary>
        /// IsEnabled is always set to the inverse of IsForever, so turning IsForever off enables
        /// the control again.
        /// </summary>
        public static readonly BindableProperty IsForeverProperty = BindableProperty.Create(nameof(IsForever), typeof(bool), typeof(NullableDateTimePicker), false, propertyChanged: (b, o, n) => ((NullableDateTimePicker)b).IsEnabled = !(bool)n);

        public static readonly BindableProperty MinimumDateProperty = BindableProperty.Create(nameof(MinimumDate), typeof(DateTime), typeof(NullableDateTimePicker), new DateTime(1900, 1, 1));

        public static readonly BindableProperty MaximumDateProperty = BindableProperty.Create(nameof(MaximumDate), typeof(DateTime), typeof(NullableDateTimePicker), new DateTime(2100, 12, 31));

        public static readonly BindableProperty ClearCommandProperty = BindableProperty.Create(nameof(ClearCommand), typeof(ICommand), typeof(NullableDateTimePicker));

        /// <summary>
        /// These are fields rather than locals because ShowDate and the event handlers reach them
        /// after construction.
        /// </summary>
        private readonly TranslatedDatePicker picker = new TranslatedDatePicker { WidthRequest = 110 };
        private readonly Button clearButton = new Button { Text = "\uE14C", BackgroundColor = Color.Transparent, WidthRequest = 40 };

        public NullableDateTimePicker()
        {
            var label = new Label { FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)), VerticalOptions = LayoutOptions.Center };
            label.SetBinding(Label.TextProperty, new Binding(nameof(LabelText), source: this));

            picker.SetBinding(DatePicker.MinimumDateProperty, new Binding(nameof(MinimumDate), source: this));
            picker.SetBinding(DatePicker.MaximumDateProperty, new Binding(nameof(MaximumDate), source: this));
            // DateSelected is not raised when the date shown is picked again, so leaving the
            // picker also takes its date. A date that a new minimum or maximum moves, while no
            // one picks, is not taken.
            picker.DateSelected += (s, e) =>
            {
                // A Date set by ShowDate also raises DateSelected, but the picker is not focused
                // then, so that date is not written back.
                if (picker.IsFocused)
                    NullableDateTime = e.NewDate;
            };
            // Leaving the picker always writes its date. Opening and closing a blank picker
            // therefore stores the date it was holding, which is still the last date shown if the
            // field was cleared.
            picker.Unfocused += (s, e) => NullableDateTime = picker.Date;

            // SetDynamicResource follows later changes to the MaterialFontFamily resource, unlike
            // a one-time lookup.
            clearButton.SetDynamicResource(Button.FontFamilyProperty, "MaterialFontFamily");
            clearButton.SetBinding(Button.CommandProperty, new Binding(nameof(ClearCommand), source: this));

            Content = new StackLayout { Orientation = StackOrientation.Horizontal, Children = { label, picker, clearButton } };
            // Applies the starting null state, a blank format and a hidden clear button, before
            // any binding supplies a date.
            ShowDate();
        }

        public string LabelText
        {
            get => (string)GetValue(LabelTextProperty);
            set => SetValue(LabelTextProperty, value);
        }

        public DateTime? NullableDateTime
        {
            get => (DateTime?)GetValue(NullableDateTimeProperty);
            set => SetValue(NullableDateTimeProperty, value);
        }

        public bool IsForever
        {
            get => (bool)GetValue(IsForeverProperty);
            set => SetValue(IsForeverProperty, value);
        }

        public DateTime MinimumDate
        {
            get => (DateTime)GetValue(MinimumDateProperty);
            set => SetValue(MinimumDateProperty, value);
        }

        public DateTime MaximumDate
        {
            get => (DateTime)GetValue(MaximumDateProperty);
            set => SetValue(MaximumDateProperty, value);
        }

        public ICommand ClearCommand
        {
            get => (ICommand)GetValue(ClearCommandProperty);
            set => SetValue(ClearCommandProperty, value);
        }

        /// <summary>
        /// Runs on every NullableDateTime change and once at construction. On null it only blanks
        /// the format and hides the button, and picker.Date keeps its old value.
        /// </summary>
        private void ShowDate()
        {
            // A blank format leaves the field empty while there is no date.
            picker.Format = NullableDateTime.HasValue ? DateFormat : " ";
            clearButton.IsVisible = NullableDateTime.HasValue;
            if (NullableDateTime.HasValue)
            {
                picker.Date = NullableDateTime.Value;
            }
        }
    }
}
