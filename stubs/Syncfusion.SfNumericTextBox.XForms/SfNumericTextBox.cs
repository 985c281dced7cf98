// Stand-in for Syncfusion's SfNumericTextBox, ValueEventArgs and ValueChangeMode (namespace Syncfusion.SfNumericTextBox.XForms): plain Xamarin.Forms views with only the members this app uses.
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Syncfusion.SfNumericTextBox.XForms
{
    /// <summary>
    /// Only OnLostFocus exists here, and the ValueChangeMode property is never read, so Value
    /// changes only when the entry loses focus; Syncfusion's enum also has OnKeyFocus, which
    /// updates Value as the user types.
    /// </summary>
    public enum ValueChangeMode
    {
        OnLostFocus
    }

    /// <summary>
    /// This stub's event args carry no data, unlike Syncfusion's, which expose the new value;
    /// ValueChanged handlers here must read Value from the control itself.
    /// </summary>
    public class ValueEventArgs : EventArgs
    {
    }

    /// <summary>A numeric entry: when it loses focus, its text becomes Value, kept within Minimum and Maximum and rounded to MaximumNumberDecimalDigits.</summary>
    public class SfNumericTextBox : ContentView
    {
        public static readonly BindableProperty ValueProperty =
            BindableProperty.Create(nameof(Value), typeof(object), typeof(SfNumericTextBox), default(object), BindingMode.TwoWay,
                propertyChanged: (b, o, n) => ((SfNumericTextBox)b).UpdateText());

        public static readonly BindableProperty MaximumProperty =
            BindableProperty.Create(nameof(Maximum), typeof(object), typeof(SfNumericTextBox), double.MaxValue);

        public static readonly BindableProperty MinimumProperty =
            BindableProperty.Create(nameof(Minimum), typeof(object), typeof(SfNumericTextBox), double.MinValue);

        public static readonly BindableProperty MaximumNumberDecimalDigitsProperty =
            BindableProperty.Create(nameof(MaximumNumberDecimalDigits), typeof(int), typeof(SfNumericTextBox), 2,
                propertyChanged: (b, o, n) => ((SfNumericTextBox)b).UpdateText());

        readonly Entry entry;

        public SfNumericTextBox()
        {
            entry = new Entry { Keyboard = Keyboard.Numeric };
            entry.Focused += (s, e) =>
            {
                if (SelectAllOnFocus)
                {
                    entry.CursorPosition = 0;
                    entry.SelectionLength = entry.Text?.Length ?? 0;
                }
            };
            entry.Unfocused += (s, e) => Commit();
            Content = entry;
        }

        public event EventHandler<ValueEventArgs> ValueChanged;

        public object Value
        {
            get => GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
        }

        public object Maximum
        {
            get => GetValue(MaximumProperty);
            set => SetValue(MaximumProperty, value);
        }

        public object Minimum
        {
            get => GetValue(MinimumProperty);
            set => SetValue(MinimumProperty, value);
        }

        public int MaximumNumberDecimalDigits
        {
            get => (int)GetValue(MaximumNumberDecimalDigitsProperty);
            set => SetValue(MaximumNumberDecimalDigitsProperty, value);
        }

        public bool EnableGroupSeparator { get; set; }

        public bool SelectAllOnFocus { get; set; }

        public ValueChangeMode ValueChangeMode { get; set; } = ValueChangeMode.OnLostFocus;

        /// <summary>Turns the typed text into Value (empty text clears it) and raises ValueChanged when Value changes.</summary>
        void Commit()
        {
            double? value = null;
            if (!string.IsNullOrWhiteSpace(entry.Text))
            {
                if (!double.TryParse(entry.Text, NumberStyles.Number, CultureInfo.CurrentCulture, out var number))
                {
                    UpdateText();
                    return;
                }
                value = Math.Round(Math.Max(ToDouble(Minimum) ?? double.MinValue, Math.Min(ToDouble(Maximum) ?? double.MaxValue, number)), MaximumNumberDecimalDigits);
            }
            if (value == ToDouble(Value))
            {
                UpdateText();
                return;
            }
            Value = value;
            ValueChanged?.Invoke(this, new ValueEventArgs());
        }

        void UpdateText()
        {
            entry.Text = ToDouble(Value)?.ToString((EnableGroupSeparator ? "N" : "F") + MaximumNumberDecimalDigits, CultureInfo.CurrentCulture) ?? Value?.ToString();
        }

        /// <summary>The number a value (a number or a numeric string) stands for; null when it is none.</summary>
        static double? ToDouble(object value)
        {
            return double.TryParse(Convert.ToString(value, CultureInfo.InvariantCulture), NumberStyles.Float, CultureInfo.InvariantCulture, out var number)
                ? number : (double?)null;
        }
    }
}
