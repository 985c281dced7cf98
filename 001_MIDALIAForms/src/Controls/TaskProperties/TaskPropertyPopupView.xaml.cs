/*
 * Builds in code the body and footer of a popup that edits one task property, with no XAML layout.
 * Setting ContentBindingContext swaps the content template, and each content root binds its own
 * BindingContext back to that property through the popup, so its bindings resolve against the edit
 * view model. The general template builds one input control per value type and lets data triggers
 * plug the matching one into an SfTextInputLayout. The time template pairs a whole-number entry
 * with start, stop and pause buttons driven by TimerStarted and TimerPaused. The footer holds
 * cancel and save buttons bound to the view model's close and submit commands.
 */
using System;
using System.Threading.Tasks;
using MIDALIA.Core.Models.Tasks.Properties;
using MIDALIA.Forms.Classes;
using Syncfusion.SfNumericTextBox.XForms;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MIDALIA.Api.Models.Enumerations;
using MIDALIA.Forms.Controls.DateTimePicker;
using MIDALIA.Forms.Controls.TimePickers;
using Syncfusion.XForms.PopupLayout;
using Syncfusion.XForms.TextInputLayout;
using Xamarin.Forms.Internals;
using Autofac;
using MIDALIA.Forms.Controls;
using Syncfusion.ListView.XForms;
using static Syncfusion.XForms.PopupLayout.PopupLayout;
using DynamicResource = MIDALIA.Forms.Classes.DynamicResource;
using PopupView = Syncfusion.XForms.PopupLayout.PopupView;

namespace MIDALIA.Forms.Controls.TaskProperties
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TaskPropertyPopupView : PopupView
    {
        /// <summary>
        /// The property edit view model the popup's content binds to; it picks the content: the
        /// stopwatch for a planned-time property, else the entry of the property's type.
        /// </summary>
        public static readonly BindableProperty ContentBindingContextProperty = BindableProperty.Create(nameof(ContentBindingContext), typeof(object), typeof(TaskPropertyPopupView),
            propertyChanged: (b, o, n) => ((TaskPropertyPopupView)b).ContentTemplate = ((TaskPropertyPopupView)b).templates.SelectTemplate(n, b));

        /// <summary>
        /// Holds this instance and is used as the binding Source inside the template factories, so
        /// each inflated root reads ContentBindingContext from this popup.
        /// </summary>
        private readonly TaskPropertyPopupView popup;
        /// <summary>
        /// Read by the ContentBindingContextProperty change callback, so it must be assigned before
        /// ContentBindingContext is first set; a change arriving earlier would dereference null.
        /// </summary>
        private readonly InputTemplateSelector templates;
        /// <summary>
        /// Created lazily by the first inflation of the timer template and kept for the popup's
        /// lifetime; later inflations reuse it instead of making another.
        /// </summary>
        private DeviceTimer clock;

        public TaskPropertyPopupView()
        {
            popup = this;
            // Both templates are factories: LoadContentTemplate runs on each inflation and builds
            // fresh controls, while LoadDataTemplate is called here once to get its DataTemplate,
            // whose lambda also runs on each inflation.
            templates = new InputTemplateSelector { SingleEntryTemplate = new DataTemplate(LoadContentTemplate), MeasureTimeInput = (DataTemplate)LoadDataTemplate() };
            // The footer is built by a separate loader whose layout sets no BindingContext, so its
            // command bindings resolve against whatever context the popup hands its footer.
            FooterTemplate = new DataTemplate(new ButtonBarTemplateLoader().LoadDataTemplate);
        }

        /// <summary>
        /// Setting this fires the change callback synchronously, which replaces ContentTemplate
        /// with the selector's pick for the new value.
        /// </summary>
        public object ContentBindingContext
        {
            get => GetValue(ContentBindingContextProperty);
            set => SetValue(ContentBindingContextProperty, value);
        }

        private void EntryOnFocused(object sender, FocusEventArgs e)
        {
        }

        private void datePicker_Unfocused(object sender, FocusEventArgs e)
        {
        }

        private void SfTextInputLayout_LayoutChanged(object sender, System.EventArgs e)
        {
        }

        /// <summary>
        /// Returns the template for the time-measuring content; nothing is built until the template
        /// is inflated, and every inflation constructs a new control tree.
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

                // Binding to the popup explicitly makes PopupTimeTaken, TimerLabelText,
                // TimerStarted and the timer commands resolve against the edit view model rather
                // than the context the popup layout passes to its content.
                root.SetBinding(BindableObject.BindingContextProperty, new Binding {Source = popup, Path = "ContentBindingContext"});

                #region Input Layout Section

                var textInputLayoutMaterial = new Syncfusion.XForms.TextInputLayout.SfTextInputLayout
                {
                    ContainerType = Syncfusion.XForms.TextInputLayout.ContainerType.Filled,
                    OutlineCornerRadius = 5,
                    FocusedColor = (Color) Application.Current.Resources["GreenColor"],
                    ErrorColor = (Color) Application.Current.Resources["RedColor"]
                };

                // Hint, error flag and error text come from the view model, so validation shows in
                // the layout without code here.
                textInputLayoutMaterial.SetBinding(Syncfusion.XForms.TextInputLayout.SfTextInputLayout.HintProperty, "Property.DisplayTitleString");
                textInputLayoutMaterial.SetBinding(Syncfusion.XForms.TextInputLayout.SfTextInputLayout.HasErrorProperty, "HasError");
                textInputLayoutMaterial.SetBinding(Syncfusion.XForms.TextInputLayout.SfTextInputLayout.ErrorTextProperty, "ErrorMessage");

                // The bounds are the full int range (int.MaxValue and int.MinValue), and zero
                // decimal digits keeps the entry to whole numbers.
                var timeTakenEntry = new SfNumericTextBox
                {
                    ValueChangeMode = ValueChangeMode.OnLostFocus,
                    Maximum = "2147483647",
                    Minimum = "-2147483648",
                    MaximumNumberDecimalDigits = 0
                };

                // With OnLostFocus, PopupTimeTaken receives the typed value only when the entry
                // loses focus, not on each keystroke.
                timeTakenEntry.SetBinding(SfNumericTextBox.ValueProperty, "PopupTimeTaken");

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

                // The label only displays TimerLabelText; the text itself is formatted by the view
                // model, which Tick updates.
                timerLabel.SetBinding(Label.TextProperty, "TimerLabelText");

                // One clock for the popup ticks the stopwatch it shows every second while it runs.
                clock ??= new DeviceTimer(() =>
                {
                    (popup.ContentBindingContext as BaseTaskPropertyEditViewModel)?.Tick();
                    // The tick reads ContentBindingContext at call time, so it always targets the
                    // current view model and does nothing when that is null or not a
                    // BaseTaskPropertyEditViewModel.
                    return Task.CompletedTask;
                }, TimeSpan.FromSeconds(1));

                timerBorder.Content = timerLabel;
                timerSectionStackLayout.Children.Add(timerBorder);

                #endregion

                #region Start - Timer Button

                // Start is shown through ReverseBooleanConverter on TimerStarted, while stop and
                // pause bind TimerStarted directly; for TimerStarted true, stop and pause are
                // visible and start is hidden, and for false only start shows.
                var startTimerButton = new Syncfusion.XForms.Buttons.SfButton
                {
                    Style = (Style) Application.Current.Resources["TimerButton"],
                    Text = "TASK_REALIZED_TIME_WATCH".Translate(),
                    FontFamily = (string)Application.Current.Resources["RobotoRegular"],
                    TextColor = (Color)Application.Current.Resources["DarkGreyColor"]
                };

                startTimerButton.SetBinding(Syncfusion.XForms.Buttons.SfButton.CommandProperty, "StartTimerCommand");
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

                // While TimerPaused matches the trigger value, the setter replaces the pause
                // caption with the resume caption; when the condition stops matching, the trigger
                // restores the pause text.
                var pauseTimerTrigger = new DataTrigger(typeof(Syncfusion.XForms.Buttons.SfButton))
                {
                    Binding = new Binding("TimerPaused"),
                    Value = "True"
                };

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

        private void SfNumericTextBox_ValueChanged(object sender, ValueEventArgs e)
        {
        }

        /// <summary>
        /// Builds the content for every other property type: each input control is created once per
        /// inflation, kept in the layout's resources, and placed into the text input layout by the
        /// trigger matching Property.ValueType.
        /// </summary>
        private View LoadContentTemplate()
        {
            // The dictionary keeps every candidate control reachable from the layout, including
            // those not currently shown as the input view.
            var resources = new ResourceDictionary();

            var numericTextBox = new SfNumericTextBox
            {
                EnableGroupSeparator = false,
                SelectAllOnFocus = true,
                ValueChangeMode = ValueChangeMode.OnLostFocus
            };
            // Integer and decimal properties share this one control; the decimal-place limit
            // follows Property.ValueType through the converter, so a switch between the two types
            // needs no second control.
            numericTextBox.SetBinding(SfNumericTextBox.ValueProperty, "Entry");
            // The same full int range as the time entry, set as fixed values rather than bindings.
            numericTextBox.SetValue(SfNumericTextBox.MaximumProperty, "2147483647");
            numericTextBox.SetValue(SfNumericTextBox.MinimumProperty, "-2147483648");
            // FindResource resolves the converter once at inflation, looking in the popup's
            // resources before the application's.
            numericTextBox.SetBinding(SfNumericTextBox.MaximumNumberDecimalDigitsProperty,
                new Binding("Property.ValueType", converter: (IValueConverter)FindResource("NumericPropertyValueTypeToDecimalPlacesConveter")));
            numericTextBox.ValueChanged += SfNumericTextBox_ValueChanged;
            resources.Add("numericTextBox", numericTextBox);

            // String, date and combined date-time inputs all bind Entry, so the view model exposes
            // one Entry whose value the active control reads and writes.
            var stringEntry = new Entry { Keyboard = Keyboard.Plain };
            stringEntry.SetBinding(Entry.TextProperty, "Entry");
            stringEntry.Focused += EntryOnFocused;
            resources.Add("stringEntry", stringEntry);

            var datePicker = new TranslatedDatePicker();
            datePicker.SetBinding(DatePicker.DateProperty, "Entry");
            datePicker.Focused += EntryOnFocused;
            resources.Add("datePicker", datePicker);

            // A time-only property binds TimeEntry instead of Entry, shown in 24-hour "HH:mm"
            // form.
            var timePicker = new TranslatedTimePicker { Format = "HH:mm" };
            timePicker.SetBinding(TimePicker.TimeProperty, "TimeEntry");
            resources.Add("timePicker", timePicker);

            // The date-time pair is a second set of pickers, separate from the standalone ones,
            // because a view can sit in only one parent and the standalone pickers may become the
            // input view themselves.
            var dateTimeDatePicker = new TranslatedDatePicker();
            dateTimeDatePicker.SetBinding(DatePicker.DateProperty, "Entry");
            dateTimeDatePicker.Unfocused += datePicker_Unfocused;

            var dateTimeTimePicker = new TranslatedTimePicker { Format = "HH:mm" };
            dateTimeTimePicker.SetBinding(TimePicker.TimeProperty, "TimeEntry");

            // The date half writes Entry and the time half writes TimeEntry, so the view model
            // combines the two into one value.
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

            // The name scope lets the pair be looked up by name; "datePicker" and "timePicker"
            // here refer to the date-time pair, not to the standalone controls stored under the
            // same resource keys.
            INameScope nameScope = new NameScope();
            NameScope.SetNameScope(layout, nameScope);
            nameScope.RegisterName("datePicker", dateTimeDatePicker);
            nameScope.RegisterName("timePicker", dateTimeTimePicker);

            // Same redirection as in the timer template, so every binding below, including the
            // trigger bindings on Property.ValueType, reads the edit view model.
            layout.SetBinding(BindableObject.BindingContextProperty, new Binding("ContentBindingContext", source: popup));

            // The trailing footer text sits inside a 120-wide trailing view and wraps to at most
            // two lines before truncating.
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

            // Exactly one trigger matches a given ValueType; for Date the standalone date picker
            // becomes the input view, and a type outside these six matches none, so no input view
            // is set by them.
            textInputLayout.Triggers.Add(CreateInputViewTrigger(PropertyValueTypeEnum.Integer, numericTextBox));
            textInputLayout.Triggers.Add(CreateInputViewTrigger(PropertyValueTypeEnum.Decimal, numericTextBox));
            textInputLayout.Triggers.Add(CreateInputViewTrigger(PropertyValueTypeEnum.String, stringEntry));
            textInputLayout.Triggers.Add(CreateInputViewTrigger(PropertyValueTypeEnum.Date, datePicker));
            textInputLayout.Triggers.Add(CreateInputViewTrigger(PropertyValueTypeEnum.DateTime, dateTimePicker));
            textInputLayout.Triggers.Add(CreateInputViewTrigger(PropertyValueTypeEnum.Time, timePicker));
            layout.Children.Add(textInputLayout);

            // Shows the property's display value under the input; its visibility is derived from
            // the same string through StringIsNullOrEmptyConverter with parameter "False".
            var valueDisplayLabel = new Label
            {
                MaxLines = 1,
                LineBreakMode = LineBreakMode.TailTruncation
            };
            valueDisplayLabel.SetBinding(Label.TextProperty, "Property.PropertyValueDisplay");
            valueDisplayLabel.SetBinding(VisualElement.IsVisibleProperty,
                new Binding("Property.PropertyValueDisplay", converter: (IValueConverter)FindResource("StringIsNullOrEmptyConverter"), converterParameter: "False"));
            layout.Children.Add(valueDisplayLabel);

            // The limit lines bind IsMinVisible and IsMaxVisible, so the view model decides when
            // each limit applies.
            layout.Children.Add(CreateLimitLabel("IsMinVisible", "Min: ", "MinValue"));
            layout.Children.Add(CreateLimitLabel("IsMaxVisible", "Max: ", "MaxValue"));

            return layout;
        }

        /// <summary>
        /// Returns a trigger that, while Property.ValueType equals valueType, sets the layout's
        /// InputView to inputView; the value is compared against the enum member passed in.
        /// </summary>
        private static DataTrigger CreateInputViewTrigger(PropertyValueTypeEnum valueType, View inputView)
        {
            var trigger = new DataTrigger(typeof(SfTextInputLayout))
            {
                Binding = new Binding("Property.ValueType"),
                Value = valueType
            };
            // When the type changes, the old trigger's setter is withdrawn and the new one
            // applies, so the input view follows the type without handlers.
            trigger.Setters.Add(new Setter { Property = SfTextInputLayout.InputViewProperty, Value = inputView });
            return trigger;
        }

        /// <summary>
        /// Builds a one-line label reading caption, bound value, a space and the footer text; for
        /// caption "Min: ", MinValue "5" and footer "x", it reads "Min: 5 x".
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

            // Spans keep the fixed caption and separator alongside two bound parts, so either
            // bound part updates without rebuilding the label.
            label.FormattedText = new FormattedString
            {
                Spans = { new Span { Text = caption }, valueSpan, new Span { Text = " " }, footerSpan }
            };
            return label;
        }

        /// <summary>
        /// Looks up a resource in the popup's own dictionary first and falls back to the
        /// application dictionary.
        /// </summary>
        private object FindResource(string key)
        {
            // Resources may be null on a PopupView with no local dictionary, hence the check
            // before TryGetValue.
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;

            // The indexer throws when the key is absent here too, so a missing key fails at
            // template inflation.
            return Application.Current.Resources[key];
        }

        /// <summary>
        /// Supplies the popup's footer template; its instance method is passed as the factory
        /// delegate, and the class keeps no state.
        /// </summary>
        private sealed class ButtonBarTemplateLoader
        {
            /// <summary>
            /// Builds a fresh footer row on each call: cancel on the left, save on the right, each
            /// filling half the row with 30 units of spacing.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var layout = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.EndAndExpand,
                    Padding = new Thickness(20, 20, 20, 20),
                    HeightRequest = 80,
                    Spacing = 30
                };

                // The name scope lets the cancel button be found by the name "closeButton".
                var nameScope = new NameScope();
                NameScope.SetNameScope(layout, nameScope);

                var closeButton = new Button()
                {
                    BackgroundColor = Color.Transparent,
                    BorderColor = DynamicResource.RedColor,
                    TextColor = DynamicResource.RedColor,
                    FontFamily = (string)Application.Current.Resources["RobotoRegular"],
                    Text = "BASE_TEXT_CANCEL".Translate(),
                    BorderWidth = 3,
                    CornerRadius = 5,
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };
                ((INameScope)nameScope).RegisterName("closeButton", closeButton);
                // StyleId is filled only when still empty, giving the cancel button the same
                // identifier as its registered name.
                if (closeButton.StyleId == null)
                    closeButton.StyleId = "closeButton";
                // Cancel runs ClosePopupCommand from the footer's inherited context; this layout
                // sets no BindingContext of its own.
                closeButton.SetBinding(Button.CommandProperty, "ClosePopupCommand");
                layout.Children.Add(closeButton);

                var confirmButton = new Button()
                {
                    BackgroundColor = DynamicResource.GreenColor,
                    BorderColor = DynamicResource.GreenColor,
                    TextColor = Color.White,
                    FontFamily = (string)Application.Current.Resources["RobotoRegular"],
                    CornerRadius = 5,

                    Text = "EDIT_SCREEN_SAVE_BUTTON_TITLE".Translate(),
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };
                // Save runs SubmitPopupCommand from the same inherited context as cancel.
                confirmButton.SetBinding(Button.CommandProperty, "SubmitPopupCommand");
                layout.Children.Add(confirmButton);

                return layout;
            }
        }
    }
}
