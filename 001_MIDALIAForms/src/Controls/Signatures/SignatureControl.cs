/*
 * Builds the signing form in code: a name label, the first signature pad, a co-signer block shown
 * only while a second signature is required, and a cancel and a sign button. Both pads raise
 * Changed on each new stroke and on Clear, and CoSignerName and IsDoubleSignatureRequired call
 * back on change. Every one of these paths ends in UpdateButtonEnabled, which recomputes
 * ButtonEnabled, the source of the sign button's IsEnabled. The sign button only sets IsBusy to
 * true, which also drives its loading state, and this control never sets it back to false.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using MIDALIA.Forms.Classes;
using MIDALIA.Forms.Controls.Buttons;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using Xamarin.Forms;

namespace MIDALIA.Forms.Controls.Signatures
{
    /// <summary>
    /// The signing form: Fullname signs on the first pad; when IsDoubleSignatureRequired, a
    /// co-signer (CoSignerName, typed or picked through OpenUserPopupCommand) signs on the second.
    /// ButtonEnabled turns true once every signature the form asks for is there; the sign button
    /// then sets IsBusy, which the page's view model takes as the order to submit. Each pad's
    /// reset button clears it and runs its reset command; Cancel runs CancelOperactionCommand.
    /// </summary>
    public class SignatureControl : ContentView
    {
        /// <summary>
        /// Two-way by default, so the enabled state computed here flows back to a bound view model
        /// as well as to the sign button.
        /// </summary>
        public static readonly BindableProperty ButtonEnabledProperty = BindableProperty.Create(nameof(ButtonEnabled), typeof(bool), typeof(SignatureControl), false, BindingMode.TwoWay);

        public static readonly BindableProperty CancelOperactionCommandProperty = BindableProperty.Create(nameof(CancelOperactionCommand), typeof(ICommand), typeof(SignatureControl));

        /// <summary>
        /// Any change, whether typed into the entry or set through the binding, re-runs
        /// UpdateButtonEnabled, since a blank co-signer name blocks signing when two signatures are
        /// required.
        /// </summary>
        public static readonly BindableProperty CoSignerNameProperty = BindableProperty.Create(nameof(CoSignerName), typeof(string), typeof(SignatureControl), null, BindingMode.TwoWay, propertyChanged: OnSignatureChanged);

        public static readonly BindableProperty FullnameProperty = BindableProperty.Create(nameof(Fullname), typeof(string), typeof(SignatureControl));

        /// <summary>
        /// Two-way so that the true set by the sign button's click reaches the bound view model.
        /// </summary>
        public static readonly BindableProperty IsBusyProperty = BindableProperty.Create(nameof(IsBusy), typeof(bool), typeof(SignatureControl), false, BindingMode.TwoWay);

        /// <summary>
        /// Re-checks the button on change: switching to double signature with an empty second pad
        /// turns ButtonEnabled off, and switching back can turn it on again.
        /// </summary>
        public static readonly BindableProperty IsDoubleSignatureRequiredProperty = BindableProperty.Create(nameof(IsDoubleSignatureRequired), typeof(bool), typeof(SignatureControl), false, propertyChanged: OnSignatureChanged);

        public static readonly BindableProperty OpenUserPopupCommandProperty = BindableProperty.Create(nameof(OpenUserPopupCommand), typeof(ICommand), typeof(SignatureControl));

        public static readonly BindableProperty ResetSignatureCommandProperty = BindableProperty.Create(nameof(ResetSignatureCommand), typeof(ICommand), typeof(SignatureControl));

        public static readonly BindableProperty ResetSignature2CommandProperty = BindableProperty.Create(nameof(ResetSignature2Command), typeof(ICommand), typeof(SignatureControl));

        private readonly SignaturePad pad = new SignaturePad();
        private readonly SignaturePad pad2 = new SignaturePad();

        public SignatureControl()
        {
            // Each pad's Changed, raised on a new stroke and on Clear, re-evaluates whether
            // signing may go ahead.
            pad.Changed += (s, e) => UpdateButtonEnabled();
            pad2.Changed += (s, e) => UpdateButtonEnabled();

            var name = new Label { FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)) };
            name.SetBinding(Label.TextProperty, new Binding(nameof(Fullname), source: this));

            var coSigner = new Entry { Placeholder = "SIGN_CHECKLIST_SCREEN_NAME_PLACEHOLDER_TEXT".Translate(), HorizontalOptions = LayoutOptions.FillAndExpand };
            coSigner.SetBinding(Entry.TextProperty, new Binding(nameof(CoSignerName), BindingMode.TwoWay, source: this));
            // The glyph renders through the MaterialFontFamily resource set in IconButton.
            var pickCoSigner = IconButton("\uE7FE");
            pickCoSigner.SetBinding(Button.CommandProperty, new Binding(nameof(OpenUserPopupCommand), source: this));
            pickCoSigner.SetBinding(IsVisibleProperty, new Binding(nameof(OpenUserPopupCommand), source: this, converter: new Converters.IsNullConverter(), converterParameter: "False"));
            var second = new StackLayout
            {
                Children =
                {
                    new StackLayout { Orientation = StackOrientation.Horizontal, Children = { coSigner, pickCoSigner } },
                    PadWithReset(pad2, nameof(ResetSignature2Command))
                }
            };
            // The co-signer entry and the second pad are hidden together; hiding them does not
            // clear pad2, but UpdateButtonEnabled ignores pad2 while IsDoubleSignatureRequired is
            // false.
            second.SetBinding(IsVisibleProperty, new Binding(nameof(IsDoubleSignatureRequired), source: this));

            var cancel = new Button
            {
                Text = "BASE_TEXT_CANCEL".Translate(),
                TextColor = ResourceHelper.GetValueFromResources<Color>("RedColor"),
                BorderColor = ResourceHelper.GetValueFromResources<Color>("RedColor"),
                BackgroundColor = Color.Transparent,
                BorderWidth = 3,
                CornerRadius = 5,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            cancel.SetBinding(Button.CommandProperty, new Binding(nameof(CancelOperactionCommand), source: this));
            var sign = new SubmitButton { ButtonText = "AUDIT_TASKS_SIGN_TEXT".Translate(), HorizontalOptions = LayoutOptions.FillAndExpand };
            // IsEnabled follows ButtonEnabled one-way, so the button stays disabled until
            // UpdateButtonEnabled first finds every needed signature.
            sign.SetBinding(IsEnabledProperty, new Binding(nameof(ButtonEnabled), source: this));
            sign.SetBinding(SubmitButton.IsLoadingProperty, new Binding(nameof(IsBusy), source: this));
            // The click sets IsBusy rather than running a command; a second click while busy sets
            // the same true value, which raises no property change.
            sign.Clicked += (s, e) => IsBusy = true;

            Content = new StackLayout
            {
                Padding = 20,
                Spacing = 20,
                Children =
                {
                    name,
                    PadWithReset(pad, nameof(ResetSignatureCommand)),
                    second,
                    new StackLayout { Orientation = StackOrientation.Horizontal, Spacing = 30, Children = { cancel, sign } }
                }
            };
        }

        public bool ButtonEnabled
        {
            get => (bool)GetValue(ButtonEnabledProperty);
            set => SetValue(ButtonEnabledProperty, value);
        }

        public ICommand CancelOperactionCommand
        {
            get => (ICommand)GetValue(CancelOperactionCommandProperty);
            set => SetValue(CancelOperactionCommandProperty, value);
        }

        public string CoSignerName
        {
            get => (string)GetValue(CoSignerNameProperty);
            set => SetValue(CoSignerNameProperty, value);
        }

        public string Fullname
        {
            get => (string)GetValue(FullnameProperty);
            set => SetValue(FullnameProperty, value);
        }

        public bool IsBusy
        {
            get => (bool)GetValue(IsBusyProperty);
            set => SetValue(IsBusyProperty, value);
        }

        public bool IsDoubleSignatureRequired
        {
            get => (bool)GetValue(IsDoubleSignatureRequiredProperty);
            set => SetValue(IsDoubleSignatureRequiredProperty, value);
        }

        public ICommand OpenUserPopupCommand
        {
            get => (ICommand)GetValue(OpenUserPopupCommandProperty);
            set => SetValue(OpenUserPopupCommandProperty, value);
        }

        public ICommand ResetSignatureCommand
        {
            get => (ICommand)GetValue(ResetSignatureCommandProperty);
            set => SetValue(ResetSignatureCommandProperty, value);
        }

        public ICommand ResetSignature2Command
        {
            get => (ICommand)GetValue(ResetSignature2CommandProperty);
            set => SetValue(ResetSignature2CommandProperty, value);
        }

        private static void OnSignatureChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ((SignatureControl)bindable).UpdateButtonEnabled();
        }

        private void UpdateButtonEnabled()
        {
            // Worked cases: with the first pad signed and a single signature, the result is true.
            // With double signature, pad2 signed and CoSignerName "  ", the result is false, since
            // a whitespace-only name counts as missing. With the first pad unsigned, the result is
            // false in every case.
            ButtonEnabled = pad.IsSigned && (!IsDoubleSignatureRequired || (pad2.IsSigned && !string.IsNullOrWhiteSpace(CoSignerName)));
        }

        /// <summary>
        /// Makes a transparent button 50 wide whose font comes from the MaterialFontFamily dynamic
        /// resource, so a later change to that resource updates the button.
        /// </summary>
        private static Button IconButton(string glyph)
        {
            var button = new Button { Text = glyph, BackgroundColor = Color.Transparent, WidthRequest = 50 };
            button.SetDynamicResource(Button.FontFamilyProperty, "MaterialFontFamily");
            return button;
        }

        /// <summary>
        /// Pairs a pad with its reset button. The click handler clears the pad, which raises
        /// Changed and so disables signing. The button's command is bound to the property of this
        /// control named by resetCommand, so that command runs on the same tap.
        /// </summary>
        private View PadWithReset(SignaturePad signaturePad, string resetCommand)
        {
            var reset = IconButton("\uE872");
            reset.VerticalOptions = LayoutOptions.Start;
            reset.Clicked += (s, e) => signaturePad.Clear();
            reset.SetBinding(Button.CommandProperty, new Binding(resetCommand, source: this));
            return new StackLayout { Orientation = StackOrientation.Horizontal, Children = { signaturePad, reset } };
        }

        /// <summary>
        /// A white pad that draws the strokes a finger pans on it.
        /// </summary>
        private class SignaturePad : SKCanvasView
        {
            /// <summary>
            /// Holds one point list per finger stroke. IsSigned only checks whether any stroke
            /// exists, so the start of a pan alone counts as a signature.
            /// </summary>
            private readonly List<List<SKPoint>> strokes = new List<List<SKPoint>>();
            /// <summary>
            /// The origin of the current stroke; pan updates arrive as offsets from it.
            /// </summary>
            private SKPoint start;

            public SignaturePad()
            {
                HeightRequest = 200;
                HorizontalOptions = LayoutOptions.FillAndExpand;
                BackgroundColor = Color.White;
                var pan = new PanGestureRecognizer();
                pan.PanUpdated += OnPanUpdated;
                GestureRecognizers.Add(pan);
            }

            public event EventHandler Changed;

            public bool IsSigned => strokes.Count > 0;

            /// <summary>
            /// Raises Changed after clearing so the owning control re-evaluates ButtonEnabled;
            /// InvalidateSurface repaints the now-empty pad.
            /// </summary>
            public void Clear()
            {
                strokes.Clear();
                InvalidateSurface();
                Changed?.Invoke(this, EventArgs.Empty);
            }

            protected override void OnPaintSurface(SKPaintSurfaceEventArgs e)
            {
                base.OnPaintSurface(e);
                var canvas = e.Surface.Canvas;
                // Repaints everything from the stroke list each time rather than drawing
                // increments, so clearing the list and invalidating is enough to wipe the pad.
                canvas.Clear(SKColors.White);
                using (var paint = new SKPaint { Style = SKPaintStyle.Stroke, StrokeWidth = 3, StrokeCap = SKStrokeCap.Round, Color = SKColors.Black, IsAntialias = true })
                {
                    foreach (var stroke in strokes)
                    {
                        // Starting at 1 joins each point to the one before it; a one-point stroke
                        // draws nothing yet still counts for IsSigned.
                        for (var i = 1; i < stroke.Count; i++)
                        {
                            canvas.DrawLine(stroke[i - 1], stroke[i], paint);
                        }
                    }
                }
            }

            /// <summary>
            /// A pan tells only how far the finger moved, so each stroke starts from the pad's
            /// centre.
            /// </summary>
            private void OnPanUpdated(object sender, PanUpdatedEventArgs e)
            {
                if (e.StatusType == GestureStatus.Started)
                {
                    // For a pad 300 wide and 200 high, the stroke starts at (150, 100).
                    start = new SKPoint((float)Width / 2, (float)Height / 2);
                    strokes.Add(new List<SKPoint> { start });
                    // Changed fires only at a stroke's start, since that is when IsSigned can turn
                    // true; running updates only repaint.
                    Changed?.Invoke(this, EventArgs.Empty);
                }
                else if (e.StatusType == GestureStatus.Running && strokes.Count > 0)
                {
                    // TotalX and TotalY are cumulative from the gesture's start, so each point is
                    // start plus total offset: a pan of 40 right and 10 up from (150, 100) adds
                    // (190, 90).
                    strokes[strokes.Count - 1].Add(new SKPoint(start.X + (float)e.TotalX, start.Y + (float)e.TotalY));
                    InvalidateSurface();
                }
            }
        }
    }
}
