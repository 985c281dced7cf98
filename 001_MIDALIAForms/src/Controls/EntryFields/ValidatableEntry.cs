/*
 * Wraps an Entry in an outlined SfTextInputLayout whose hint is Title, and passes validation
 * between the entry and the bound value. Text flows two-way from the entry through InputText to
 * the view model. Validate runs on each InputText change when IsLiveValidationOn is true, and on
 * every loss of focus in all cases. Its bool result is never read. The outcome comes back through
 * Errors and IsValid, whose change callbacks both call ShowErrors to update the layout's error
 * text and error flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Syncfusion.XForms.TextInputLayout;
using Xamarin.Forms;

namespace MIDALIA.Forms.Controls.EntryFields
{
    /// <summary>
    /// An entry under its title that runs Validate, the validation of the value it edits, when the
    /// text changes (IsLiveValidationOn) or else when it loses focus, and shows the first of Errors
    /// while not IsValid.
    /// </summary>
    public class ValidatableEntry : ContentView
    {
        /// <summary>
        /// The change callback fires whichever side made the change, so live validation also runs
        /// when the view model sets the text.
        /// </summary>
        public static readonly BindableProperty InputTextProperty = BindableProperty.Create(nameof(InputText), typeof(string), typeof(ValidatableEntry), null, BindingMode.TwoWay, propertyChanged: OnInputTextChanged);

        public static readonly BindableProperty TitleProperty = BindableProperty.Create(nameof(Title), typeof(string), typeof(ValidatableEntry));

        public static readonly BindableProperty ErrorsProperty = BindableProperty.Create(nameof(Errors), typeof(IEnumerable<string>), typeof(ValidatableEntry), propertyChanged: (b, o, n) => ((ValidatableEntry)b).ShowErrors());

        public static readonly BindableProperty ValidateProperty = BindableProperty.Create(nameof(Validate), typeof(Func<bool>), typeof(ValidatableEntry));

        /// <summary>
        /// IsValid defaults to true, so no error shows before the first validation sets it.
        /// </summary>
        public static readonly BindableProperty IsValidProperty = BindableProperty.Create(nameof(IsValid), typeof(bool), typeof(ValidatableEntry), true, propertyChanged: (b, o, n) => ((ValidatableEntry)b).ShowErrors());

        public static readonly BindableProperty IsLiveValidationOnProperty = BindableProperty.Create(nameof(IsLiveValidationOn), typeof(bool), typeof(ValidatableEntry), false);

        public static readonly BindableProperty IsPasswordProperty = BindableProperty.Create(nameof(IsPassword), typeof(bool), typeof(ValidatableEntry), false);

        /// <summary>
        /// This is a field so that ShowErrors can set its error text and flag after construction.
        /// </summary>
        private readonly SfTextInputLayout inputLayout = new SfTextInputLayout { ContainerType = ContainerType.Outlined };

        public ValidatableEntry()
        {
            var entry = new Entry();
            entry.SetBinding(Entry.TextProperty, new Binding(nameof(InputText), BindingMode.TwoWay, source: this));
            entry.SetBinding(Entry.IsPasswordProperty, new Binding(nameof(IsPassword), source: this));
            // This runs even when IsLiveValidationOn is true, so leaving the field validates once
            // more.
            entry.Unfocused += (s, e) => Validate?.Invoke();

            inputLayout.SetBinding(SfTextInputLayout.HintProperty, new Binding(nameof(Title), source: this));
            inputLayout.InputView = entry;
            Content = inputLayout;
        }

        public string InputText
        {
            get => (string)GetValue(InputTextProperty);
            set => SetValue(InputTextProperty, value);
        }

        public string Title
        {
            get => (string)GetValue(TitleProperty);
            set => SetValue(TitleProperty, value);
        }

        public IEnumerable<string> Errors
        {
            get => (IEnumerable<string>)GetValue(ErrorsProperty);
            set => SetValue(ErrorsProperty, value);
        }

        /// <summary>
        /// The validation of the edited value; it updates the value's Errors and IsValid, which
        /// come back here through their bindings.
        /// </summary>
        public Func<bool> Validate
        {
            get => (Func<bool>)GetValue(ValidateProperty);
            set => SetValue(ValidateProperty, value);
        }

        public bool IsValid
        {
            get => (bool)GetValue(IsValidProperty);
            set => SetValue(IsValidProperty, value);
        }

        public bool IsLiveValidationOn
        {
            get => (bool)GetValue(IsLiveValidationOnProperty);
            set => SetValue(IsLiveValidationOnProperty, value);
        }

        public bool IsPassword
        {
            get => (bool)GetValue(IsPasswordProperty);
            set => SetValue(IsPasswordProperty, value);
        }

        private static void OnInputTextChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (ValidatableEntry)bindable;
            // With live validation off, typing does not validate; only leaving the entry does.
            if (control.IsLiveValidationOn)
            {
                control.Validate?.Invoke();
            }
        }

        private void ShowErrors()
        {
            // Only the first error is shown; a null or empty Errors sets the error text to null.
            inputLayout.ErrorText = Errors?.FirstOrDefault();
            // Both change callbacks call this method, so it reads both current values each time
            // rather than only the one that changed.
            inputLayout.HasError = !IsValid;
        }
    }
}
