/*
 * A StatusButton that fills only for Skipped, takes its status through FilterStatus, and can swap
 * its glyph for the translated skip text.
 */
using MIDALIA.Api.Models.Enumerations;
using MIDALIA.Forms.Classes;
using Xamarin.Forms;

namespace MIDALIA.Forms.Controls.Buttons
{
    /// <summary>
    /// Skips the task; filled with ButtonColor while the task is skipped. With IsSkippedTextVisible
    /// it shows the word instead of the glyph.
    /// </summary>
    public class SkipButton : StatusButton
    {
        /// <summary>
        /// Shared by the constructor and the text toggle, so turning the text off restores the same
        /// glyph.
        /// </summary>
        private const string Glyph = "\uE044";

        /// <summary>
        /// Uses the base OnStatusChanged, so each FilterStatus change recolours the button.
        /// </summary>
        public static readonly BindableProperty FilterStatusProperty = BindableProperty.Create(nameof(FilterStatus), typeof(TaskStatusEnum), typeof(SkipButton), TaskStatusEnum.Todo,
            propertyChanged: OnStatusChanged);

        public static readonly BindableProperty IsSkippedTextVisibleProperty = BindableProperty.Create(nameof(IsSkippedTextVisible), typeof(bool), typeof(SkipButton), false,
            propertyChanged: (bindable, oldValue, newValue) =>
            {
                var button = (SkipButton)bindable;
                var showText = (bool)newValue;
                button.Text = showText ? "TASKS_SCREEN_SKIP_BUTTON_TEXT".Translate() : Glyph;
                // The glyph needs the icon font and the word needs a text font, so font and text
                // switch together.
                button.FontFamily = ResourceHelper.GetValueFromResources<string>(showText ? "RobotoRegular" : "MaterialFontFamily");
            });

        /// <summary>
        /// Only Skipped marks this button.
        /// </summary>
        public SkipButton() : base(Glyph, TaskStatusEnum.Skipped)
        {
        }

        public TaskStatusEnum FilterStatus
        {
            get => (TaskStatusEnum)GetValue(FilterStatusProperty);
            set => SetValue(FilterStatusProperty, value);
        }

        public bool IsSkippedTextVisible
        {
            get => (bool)GetValue(IsSkippedTextVisibleProperty);
            set => SetValue(IsSkippedTextVisibleProperty, value);
        }
    }
}
