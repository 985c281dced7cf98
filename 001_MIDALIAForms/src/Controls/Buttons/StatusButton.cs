/*
 * Holds the statuses that mark the button and the last status a subclass reported through
 * OnStatusChanged; Update recomputes the colours from them and from ButtonColor whenever either
 * changes.
 */
using System;
using MIDALIA.Api.Models.Enumerations;
using MIDALIA.Forms.Classes;
using Syncfusion.XForms.Buttons;
using Xamarin.Forms;

namespace MIDALIA.Forms.Controls.Buttons
{
    /// <summary>
    /// A glyph button for one task result: the glyph takes ButtonColor, and the whole button fills
    /// with it while the task has one of the button's statuses.
    /// </summary>
    public abstract class StatusButton : SfButton
    {
        public static readonly BindableProperty ButtonColorProperty = BindableProperty.Create(nameof(ButtonColor), typeof(Color), typeof(StatusButton), Color.Default,
            propertyChanged: (bindable, oldValue, newValue) => ((StatusButton)bindable).Update());

        private readonly TaskStatusEnum[] markedStatuses;
        /// <summary>
        /// Set only through OnStatusChanged; until then it keeps the enum's default value.
        /// </summary>
        private TaskStatusEnum status;

        protected StatusButton(string glyph, params TaskStatusEnum[] markedStatuses)
        {
            this.markedStatuses = markedStatuses;
            Text = glyph;
            FontFamily = ResourceHelper.GetValueFromResources<string>("MaterialFontFamily");
            FontSize = 24;
            Update();
        }

        public Color ButtonColor
        {
            get => (Color)GetValue(ButtonColorProperty);
            set => SetValue(ButtonColorProperty, value);
        }

        /// <summary>
        /// Subclasses pass this as the change callback of their own status property, so each of
        /// them feeds the same field.
        /// </summary>
        protected static void OnStatusChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var button = (StatusButton)bindable;
            button.status = (TaskStatusEnum)newValue;
            button.Update();
        }

        private void Update()
        {
            // For example, ThumbUpButton marks Ok and Completed: status Ok fills it green with
            // white text, while status NotOk leaves it white with green text.
            var marked = Array.IndexOf(markedStatuses, status) >= 0;
            BackgroundColor = marked ? ButtonColor : Color.White;
            TextColor = marked ? Color.White : ButtonColor;
        }
    }
}
