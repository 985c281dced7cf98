using MIDALIA.Core.Converter.TaskProperties;
using MIDALIA.Core.Models.Tasks.Properties;
using MIDALIA.Forms.Classes;
using MIDALIA.Forms.Classes.Bindings.Base;
using MIDALIA.Forms.Classes.Helpers;
using MIDALIA.Forms.Classes.Interfaces;
using Syncfusion.SfNumericTextBox.XForms;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MIDALIA.Api.Models.Enumerations;

namespace MIDALIA.Forms.Controls.TaskProperties
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TaskPropertyPopupView
    {
        /// <summary>
        /// Builds the popup body in code: a whole-number entry wrapped in a text input layout, then
        /// a row with the stopwatch label and its start, stop and pause/resume buttons. Each
        /// template instance creates fresh views, so nothing is shared between inflations.
        /// </summary>
        public IDataTemplate LoadDataTemplate()
        {
            return new DataTemplate(() =>
            {
                var root = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.StartAndExpand,
                    Padding = new Thickness(20, 0)
                };

                // All relative bindings below ("HasError", "PopupTimeTaken", "TimerStarted" and so
                // on) resolve against the popup's ContentBindingContext, so that object must
                // expose every one of those paths.
                root.SetBinding(BindableObject.BindingContextProperty, new Binding {Source = popup, Path = "ContentBindingContext"});

                #region Input Layout Section

                var textInputLayoutMaterial = new Syncfusion.XForms.TextInputLayout.SfTextInputLayout
                {
                    ContainerType = Syncfusion.XForms.TextInputLayout.ContainerType.Filled,
                    OutlineCornerRadius = 5,
                    FocusedColor = (Color) Application.Current.Resources["GreenColor"],
                    ErrorColor = (Color) Application.Current.Resources["RedColor"]
                };

                textInputLayoutMaterial.SetBinding(Syncfusion.XForms.TextInputLayout.SfTextInputLayout.HintProperty, "Property.DisplayTitleString");
                textInputLayoutMaterial.SetBinding(Syncfusion.XForms.TextInputLayout.SfTextInputLayout.HasErrorProperty, "HasError");
                textInputLayoutMaterial.SetBinding(Syncfusion.XForms.TextInputLayout.SfTextInputLayout.ErrorTextProperty, "ErrorMessage");

                // The bounds are the Int32 range and no decimal digits are allowed, so the entry
                // only accepts values an int can hold.
                var timeTakenEntry = new SfNumericTextBox
                {
                    ValueChangeMode = ValueChangeMode.OnLostFocus,
                    Maximum = "2147483647",
                    Minimum = "-2147483648",
                    MaximumNumberDecimalDigits = 0
                };

                timeTakenEntry.SetBinding(SfNumericTextBox.ValueProperty, "PopupTimeTaken");

                // This handler is empty, so the binding alone carries the value to the context.
                timeTakenEntry.ValueChanged += SfNumericTextBox_ValueChanged;

                textInputLayoutMaterial.InputView = timeTakenEntry;
                root.Children.Add(textInputLayoutMaterial);

                #endregion

                #region Timer Section

                var timerSectionStackLayout = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal
                };

                #region Timer Label

                var timerBorder = new Syncfusion.XForms.Border.SfBorder
                {
                    BorderWidth = 1,
                    CornerRadius = new Thickness(5)
                };

                var timerLabel = new Label
                {
                    FontSize = 22,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    Padding = new Thickness(5),
                    FontFamily = (string)Application.Current.Resources["RobotoRegular"],
                    TextColor = (Color)Application.Current.Resources["DarkGreyColor"],
                    MaxLines = 1,
                    LineBreakMode = LineBreakMode.TailTruncation
                };

                timerLabel.SetBinding(Label.TextProperty, "TimerLabelText");

                timerBorder.Content = timerLabel;
                timerSectionStackLayout.Children.Add(timerBorder);

                #endregion

                #region Start - Timer Button

                var startTimerButton = new Syncfusion.XForms.Buttons.SfButton
                {
                    Style = (Style) Application.Current.Resources["TimerButton"],
                    Text = "TASK_REALIZED_TIME_WATCH".Translate(),
                    FontFamily = (string)Application.Current.Resources["RobotoRegular"],
                    TextColor = (Color)Application.Current.Resources["DarkGreyColor"]
                };

                startTimerButton.SetBinding(Syncfusion.XForms.Buttons.SfButton.CommandProperty, "StartTimerCommand");
                // Start is shown only while no timer is running; stop and pause below bind to the
                // same flag without the converter, so exactly one of the two groups is visible at
                // a time.
                startTimerButton.SetBinding(VisualElement.IsVisibleProperty, new Binding("TimerStarted",
                    converter: (IValueConverter) Application.Current.Resources["ReverseBooleanConverter"]));

                timerSectionStackLayout.Children.Add(startTimerButton);

                #endregion

                #region Stop - Timer Button

                var stopTimerButton = new Syncfusion.XForms.Buttons.SfButton
                {
                    Style = (Style) Application.Current.Resources["TimerButton"],
                    Text = "TASK_REALIZED_TIME_STOP".Translate(),
                    FontFamily = (string)Application.Current.Resources["RobotoRegular"],
                    TextColor = (Color)Application.Current.Resources["DarkGreyColor"]
                };

                stopTimerButton.SetBinding(Syncfusion.XForms.Buttons.SfButton.CommandProperty, "StopTimerCommand");
                stopTimerButton.SetBinding(VisualElement.IsVisibleProperty, "TimerStarted");

                timerSectionStackLayout.Children.Add(stopTimerButton);

                #endregion

                #region Pause - Timer Button

                var pauseTimerButton = new Syncfusion.XForms.Buttons.SfButton
                {
                    Style = (Style) Application.Current.Resources["TimerButton"],
                    Text = "TASK_REALIZED_TIME_PAUSE".Translate(),
                    FontFamily = (string)Application.Current.Resources["RobotoRegular"],
                    TextColor = (Color)Application.Current.Resources["DarkGreyColor"]
                };

                pauseTimerButton.SetBinding(Syncfusion.XForms.Buttons.SfButton.CommandProperty, "PauseTimerCommand");
                pauseTimerButton.SetBinding(VisualElement.IsVisibleProperty, "TimerStarted");

                // Value is the string "True" because the trigger compares the bound value against
                // the string form; while TimerPaused is true the pause button reads as resume, and
                // it reverts when the flag goes false.
                var pauseTimerTrigger = new DataTrigger(typeof(Syncfusion.XForms.Buttons.SfButton))
                {
                    Binding = new Binding("TimerPaused"),
                    Value = "True"
                };

                // Despite its name this setter changes the pause button's text to the resume
                // caption, not the stop button's.
                Setter stopText = new Setter
                {
                    Property = Syncfusion.XForms.Buttons.SfButton.TextProperty,
                    Value = "TASK_REALIZED_TIME_RESUME".Translate()
                };

                pauseTimerTrigger.Setters.Add(stopText);

                pauseTimerButton.Triggers.Add(pauseTimerTrigger);

                timerSectionStackLayout.Children.Add(pauseTimerButton);

                #endregion

                root.Children.Add(timerSectionStackLayout);

                #endregion

                return root;
            });
        }

        /// <summary>
        /// Left empty, so it has no effect on the value flow.
        /// </summary>
        private void SfNumericTextBox_ValueChanged(object sender, ValueEventArgs e)
        {
        }
    }
}
