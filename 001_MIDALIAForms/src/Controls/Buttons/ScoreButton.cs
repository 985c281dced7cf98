/*
 * Keeps Text and BackgroundColor in step with Score, ColorCalculator and EmptyBackgroundColor
 * through their change callbacks, each of which ends in UpdateBackground. OnScorePropertyChanged
 * also compares AuditTask with the task recorded at the previous score change, so ScoreChanged
 * fires for edits to one task but not when the button is reused for another. The tap handler acts
 * only when no Command is bound and Scores is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MIDALIA.Core.Models.Audits;
using MIDALIA.Forms.Classes;
using Syncfusion.XForms.Buttons;
using Xamarin.Forms;

namespace MIDALIA.Forms.Controls.Buttons
{
    /// <summary>
    /// The round score badge: it shows the score on the colour ColorCalculator gives for it, or
    /// EmptyBackgroundColor while there is no score. Where no command is bound, a tap offers Scores
    /// and sets the one picked.
    /// </summary>
    public class ScoreButton : SfButton
    {
        public static readonly BindableProperty ScoreProperty = BindableProperty.Create(nameof(Score), typeof(int?), typeof(ScoreButton), null,
            propertyChanged: OnScorePropertyChanged);

        public static readonly BindableProperty ColorCalculatorProperty = BindableProperty.Create(nameof(ColorCalculator), typeof(Func<int, Color>), typeof(ScoreButton), null,
            propertyChanged: (bindable, oldValue, newValue) => ((ScoreButton)bindable).UpdateBackground());

        public static readonly BindableProperty EmptyBackgroundColorProperty = BindableProperty.Create(nameof(EmptyBackgroundColor), typeof(Color), typeof(ScoreButton), Color.White,
            propertyChanged: (bindable, oldValue, newValue) => ((ScoreButton)bindable).UpdateBackground());

        public static readonly BindableProperty AuditTaskProperty = BindableProperty.Create(nameof(AuditTask), typeof(object), typeof(ScoreButton));

        public static readonly BindableProperty ScoresProperty = BindableProperty.Create(nameof(Scores), typeof(IEnumerable<ScoreModel>), typeof(ScoreButton));

        // The task whose score the button showed last.
        private object scoredTask;

        public ScoreButton()
        {
            TextColor = Color.White;
            // Applies EmptyBackgroundColor before any score is set, since property callbacks do
            // not run for default values.
            UpdateBackground();
            Clicked += OnClicked;
        }

        /// <summary>
        /// Raised when the score of the shown AuditTask changes; not when a score comes with a newly
        /// shown task.
        /// </summary>
        public event EventHandler<AuditScoreChangedEventArgs> ScoreChanged;

        public int? Score
        {
            get => (int?)GetValue(ScoreProperty);
            set => SetValue(ScoreProperty, value);
        }

        public Func<int, Color> ColorCalculator
        {
            get => (Func<int, Color>)GetValue(ColorCalculatorProperty);
            set => SetValue(ColorCalculatorProperty, value);
        }

        public Color EmptyBackgroundColor
        {
            get => (Color)GetValue(EmptyBackgroundColorProperty);
            set => SetValue(EmptyBackgroundColorProperty, value);
        }

        public object AuditTask
        {
            get => GetValue(AuditTaskProperty);
            set => SetValue(AuditTaskProperty, value);
        }

        public IEnumerable<ScoreModel> Scores
        {
            get => (IEnumerable<ScoreModel>)GetValue(ScoresProperty);
            set => SetValue(ScoresProperty, value);
        }

        private async void OnClicked(object sender, EventArgs e)
        {
            // A bound Command takes over the tap, and without Scores there is nothing to offer.
            if (Command != null || Scores == null)
                return;
            var picked = await XF.GetSafePage().DisplayActionSheet(null, "BASE_TEXT_CANCEL".Translate(), null, Scores.Select(s => s.Number.ToString()).ToArray());
            // The sheet returns the picked text, so it is matched back by number text; for
            // example, with Scores 1, 2 and 3, a pick of "2" sets Score to 2. When nothing
            // matches, as after cancelling, Score is left unchanged.
            var score = Scores.FirstOrDefault(s => s.Number.ToString() == picked);
            if (score != null)
                Score = score.Number;
        }

        private static void OnScorePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var button = (ScoreButton)bindable;
            button.Text = button.Score?.ToString();
            button.UpdateBackground();
            // The comparison is by reference and needs AuditTask to change before Score: with a
            // new task the first score sees the old task in scoredTask, raises nothing, and then
            // records the new task; a later score for the same task raises ScoreChanged.
            if (button.AuditTask != null && button.AuditTask == button.scoredTask)
                button.ScoreChanged?.Invoke(button, new AuditScoreChangedEventArgs(button.Score));
            button.scoredTask = button.AuditTask;
        }

        private void UpdateBackground()
        {
            // Without a ColorCalculator even a set score shows EmptyBackgroundColor.
            BackgroundColor = Score.HasValue && ColorCalculator != null ? ColorCalculator(Score.Value) : EmptyBackgroundColor;
        }
    }
}
