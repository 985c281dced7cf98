using MIDALIA.Api.Models.Enumerations;
using MIDALIA.Forms.Controls.DateTimePicker;
using MIDALIA.Forms.Controls.TimePickers;
using Syncfusion.SfNumericTextBox.XForms;
using Syncfusion.XForms.PopupLayout;
using Syncfusion.XForms.TextInputLayout;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace MIDALIA.Forms.Controls.TaskProperties
{
    public partial class TaskPropertyPopupView : PopupView
    {
        private View LoadContentTemplate()
        {
            var resources = new ResourceDictionary();

            var numericTextBox = new SfNumericTextBox
            {
                EnableGroupSeparator = false,
                SelectAllOnFocus = true,
                ValueChangeMode = ValueChangeMode.OnLostFocus
            };
            numericTextBox.SetBinding(SfNumericTextBox.ValueProperty, "Entry");
            // Limits are passed as strings; this widens the box's own range to the full Int32
            // span, so entered values stay within what an int can hold.
            numericTextBox.SetValue(SfNumericTextBox.MaximumProperty, "2147483647");
            numericTextBox.SetValue(SfNumericTextBox.MinimumProperty, "-2147483648");
            // Decimal places come from the value type through a converter looked up by key, so an
            // integer property and a decimal property can share this one box.
            numericTextBox.SetBinding(SfNumericTextBox.MaximumNumberDecimalDigitsProperty,
                new Binding("Property.ValueType", converter: (IValueConverter)FindResource("NumericPropertyValueTypeToDecimalPlacesConveter")));
            // With ValueChangeMode.OnLostFocus, this handler runs only after the box loses focus,
            // not on every keystroke.
            numericTextBox.ValueChanged += SfNumericTextBox_ValueChanged;
            resources.Add("numericTextBox", numericTextBox);

            var stringEntry = new Entry { Keyboard = Keyboard.Plain };
            stringEntry.SetBinding(Entry.TextProperty, "Entry");
            stringEntry.Focused += EntryOnFocused;
            resources.Add("stringEntry", stringEntry);

            var datePicker = new TranslatedDatePicker();
            datePicker.SetBinding(DatePicker.DateProperty, "Entry");
            datePicker.Focused += EntryOnFocused;
            resources.Add("datePicker", datePicker);

            // The 24-hour format is the same one used by the time half of the date-and-time
            // picker.
            var timePicker = new TranslatedTimePicker { Format = "HH:mm" };
            timePicker.SetBinding(TimePicker.TimeProperty, "TimeEntry");
            resources.Add("timePicker", timePicker);

            // Separate picker instances are built for the date-and-time case because one view can
            // only sit in one parent at a time.
            var dateTimeDatePicker = new TranslatedDatePicker();
            dateTimeDatePicker.SetBinding(DatePicker.DateProperty, "Entry");
            dateTimeDatePicker.Unfocused += datePicker_Unfocused;

            var dateTimeTimePicker = new TranslatedTimePicker { Format = "HH:mm" };
            dateTimeTimePicker.SetBinding(TimePicker.TimeProperty, "TimeEntry");

            var dateTimePicker = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Children = { dateTimeDatePicker, dateTimeTimePicker }
            };
            resources.Add("dateTimePicker", dateTimePicker);

            var layout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand,
                Padding = new Thickness(20, 0),
                Resources = resources
            };

            // The date-and-time pair is registered under "datePicker" and "timePicker" in the
            // layout's own name scope; the standalone pickers are only resource entries, so
            // lookups by these names reach the date-and-time pair.
            INameScope nameScope = new NameScope();
            NameScope.SetNameScope(layout, nameScope);
            nameScope.RegisterName("datePicker", dateTimeDatePicker);
            nameScope.RegisterName("timePicker", dateTimeTimePicker);

            // Every binding below with no source resolves against the popup's
            // ContentBindingContext, so the popup must expose that property.
            layout.SetBinding(BindableObject.BindingContextProperty, new Binding("ContentBindingContext", source: popup));

            var footerLabel = new Label
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                MaxLines = 2,
                LineBreakMode = LineBreakMode.TailTruncation
            };
            footerLabel.SetBinding(Label.TextProperty, "Property.DisplayFooterString");

            var textInputLayout = new SfTextInputLayout
            {
                ContainerType = ContainerType.Filled,
                OutlineCornerRadius = 5,
                FocusedColor = (Color)FindResource("GreenColor"),
                TrailingView = new StackLayout
                {
                    WidthRequest = 120,
                    Padding = new Thickness(0, 0, 10, 0),
                    Children = { footerLabel }
                }
            };
            textInputLayout.SetBinding(SfTextInputLayout.HintProperty, "Property.DisplayTitleString");
            textInputLayout.SetBinding(SfTextInputLayout.HasErrorProperty, "HasError");
            textInputLayout.SetBinding(SfTextInputLayout.ErrorTextProperty, "ErrorMessage");
            textInputLayout.LayoutChanged += SfTextInputLayout_LayoutChanged;

            // Only one trigger matches a given value type, and its setter swaps that view into
            // InputView; a type with no trigger leaves the input area without a view from these
            // setters.
            textInputLayout.Triggers.Add(CreateInputViewTrigger(PropertyValueTypeEnum.Integer, numericTextBox));
            // Integer and Decimal share the same numeric box instance, so its state carries over
            // between the two types.
            textInputLayout.Triggers.Add(CreateInputViewTrigger(PropertyValueTypeEnum.Decimal, numericTextBox));
            textInputLayout.Triggers.Add(CreateInputViewTrigger(PropertyValueTypeEnum.String, stringEntry));
            textInputLayout.Triggers.Add(CreateInputViewTrigger(PropertyValueTypeEnum.Date, datePicker));
            textInputLayout.Triggers.Add(CreateInputViewTrigger(PropertyValueTypeEnum.DateTime, dateTimePicker));
            textInputLayout.Triggers.Add(CreateInputViewTrigger(PropertyValueTypeEnum.Time, timePicker));
            layout.Children.Add(textInputLayout);

            var valueDisplayLabel = new Label
            {
                MaxLines = 1,
                LineBreakMode = LineBreakMode.TailTruncation
            };
            valueDisplayLabel.SetBinding(Label.TextProperty, "Property.PropertyValueDisplay");
            // The "False" parameter is passed to StringIsNullOrEmptyConverter so the label shows
            // only when there is a display value.
            valueDisplayLabel.SetBinding(VisualElement.IsVisibleProperty,
                new Binding("Property.PropertyValueDisplay", converter: (IValueConverter)FindResource("StringIsNullOrEmptyConverter"), converterParameter: "False"));
            layout.Children.Add(valueDisplayLabel);

            layout.Children.Add(CreateLimitLabel("IsMinVisible", "Min: ", "MinValue"));
            layout.Children.Add(CreateLimitLabel("IsMaxVisible", "Max: ", "MaxValue"));

            return layout;
        }

        /// <summary>
        /// Builds a trigger that puts inputView into the text input layout when Property.ValueType
        /// equals valueType.
        /// </summary>
        private static DataTrigger CreateInputViewTrigger(PropertyValueTypeEnum valueType, View inputView)
        {
            var trigger = new DataTrigger(typeof(SfTextInputLayout))
            {
                Binding = new Binding("Property.ValueType"),
                Value = valueType
            };
            trigger.Setters.Add(new Setter { Property = SfTextInputLayout.InputViewProperty, Value = inputView });
            return trigger;
        }

        /// <summary>
        /// Builds a line reading caption, value, a space and the footer text, for example "Min: 5
        /// kg" when the value is 5 and the footer is "kg".
        /// </summary>
        private static Label CreateLimitLabel(string visibilityPath, string caption, string valuePath)
        {
            var label = new Label
            {
                MaxLines = 1,
                LineBreakMode = LineBreakMode.TailTruncation
            };
            label.SetBinding(VisualElement.IsVisibleProperty, visibilityPath);

            var valueSpan = new Span();
            valueSpan.SetBinding(Span.TextProperty, valuePath);

            var footerSpan = new Span();
            footerSpan.SetBinding(Span.TextProperty, "Property.DisplayFooterString");

            label.FormattedText = new FormattedString
            {
                Spans = { new Span { Text = caption }, valueSpan, new Span { Text = " " }, footerSpan }
            };
            return label;
        }

        /// <summary>
        /// Looks in this view's resources first and falls back to the application's resources; a
        /// key found in neither makes the application lookup throw.
        /// </summary>
        private object FindResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;

            return Application.Current.Resources[key];
        }
    }
}
