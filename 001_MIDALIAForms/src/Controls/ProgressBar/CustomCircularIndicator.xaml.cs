/*
 * Defines a XAML-backed content view with a bindable IsBusy flag, false by default, whose changes
 * are routed back through the CLR setter so listeners also receive a PropertyChanged event named
 * IsBusy.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MIDALIA.Forms.Controls.ProgressBar
{
    public partial class CustomCircularIndicator : ContentView
    {
        public CustomCircularIndicator()
        {
            InitializeComponent();
        }

        #region - IsBusy -
        public static readonly BindableProperty IsBusyProperty =
        BindableProperty.Create(
            propertyName: "IsBusyProperty",
            returnType: typeof(bool),
            declaringType: typeof(CustomCircularIndicator),
            propertyChanged: OnIsBusyPropertyChanged,
            defaultBindingMode: BindingMode.OneWay);

        /// <summary>
        /// Reassigning the new value through the setter is needed because the property is
        /// registered as "IsBusyProperty"; the repeated SetValue passes an equal value, so this
        /// callback does not fire again.
        /// </summary>
        private static void OnIsBusyPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            (bindable as CustomCircularIndicator).IsBusy = (bool)newValue;
        }

        public bool IsBusy
        {
            get { return (bool)GetValue(IsBusyProperty); }
            set
            {
                SetValue(IsBusyProperty, value);
                // Raises the notification under the CLR name that bindings on IsBusy listen for.
                OnPropertyChanged("IsBusy");
            }
        }
        #endregion

    }
}
