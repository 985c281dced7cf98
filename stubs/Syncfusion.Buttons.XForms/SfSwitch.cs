// Stand-in for Syncfusion's SfSwitch (Syncfusion.Buttons.XForms): a plain Xamarin.Forms view with only the members this app uses.
using System;
using Xamarin.Forms;

namespace Syncfusion.XForms.Buttons
{
    public enum VisualType
    {
        Default,
        Cupertino,
        Material
    }

    public class SwitchStateChangedEventArgs : EventArgs
    {
        public bool? NewValue { get; set; }
    }

    public class SfSwitch : ContentView
    {
        public static readonly BindableProperty IsOnProperty =
            BindableProperty.Create(nameof(IsOn), typeof(bool), typeof(SfSwitch), false, BindingMode.TwoWay,
                propertyChanged: OnIsOnChanged);

        public static readonly BindableProperty SwitchSettingsProperty =
            BindableProperty.Create(nameof(SwitchSettings), typeof(object), typeof(SfSwitch), default(object));

        public static readonly BindableProperty VisualTypeProperty =
            BindableProperty.Create(nameof(VisualType), typeof(VisualType), typeof(SfSwitch), VisualType.Default);

        public SfSwitch()
        {
            var tap = new TapGestureRecognizer();
            tap.Tapped += (s, e) =>
            {
                if (IsEnabled)
                {
                    IsOn = !IsOn;
                }
            };
            GestureRecognizers.Add(tap);
        }

        public event EventHandler<SwitchStateChangedEventArgs> StateChanged;

        public bool IsOn
        {
            get => (bool)GetValue(IsOnProperty);
            set => SetValue(IsOnProperty, value);
        }

        public object SwitchSettings
        {
            get => GetValue(SwitchSettingsProperty);
            set => SetValue(SwitchSettingsProperty, value);
        }

        public VisualType VisualType
        {
            get => (VisualType)GetValue(VisualTypeProperty);
            set => SetValue(VisualTypeProperty, value);
        }

        protected override void ChangeVisualState()
        {
            base.ChangeVisualState();
            VisualStateManager.GoToState(this, IsOn ? "On" : "Off");
        }

        static void OnIsOnChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (SfSwitch)bindable;
            VisualStateManager.GoToState(control, control.IsOn ? "On" : "Off");
            control.StateChanged?.Invoke(control, new SwitchStateChangedEventArgs { NewValue = control.IsOn });
        }
    }
}
