using System;
using Xamarin.Forms;

namespace MIDALIA.Forms.Controls
{
    /// <summary>
    /// The in-page notice: shows each text sent under its name with MessagingCenter for three
    /// seconds, over the page and without taking its taps.
    /// </summary>
    public class MessageCenter : ContentView
    {
        private readonly Label message = new Label { TextColor = Color.White, HorizontalTextAlignment = TextAlignment.Center };

        public MessageCenter()
        {
            InputTransparent = true;
            IsVisible = false;
            VerticalOptions = LayoutOptions.End;
            Content = new Frame { Content = message, BackgroundColor = Color.FromRgba(0, 0, 0, 0.7), Margin = 20 };
            MessagingCenter.Subscribe<object, string>(this, nameof(MessageCenter), (sender, text) =>
            {
                message.Text = text;
                IsVisible = true;
                Device.StartTimer(TimeSpan.FromSeconds(3), () =>
                {
                    IsVisible = message.Text != text;
                    return false;
                });
            });
        }
    }
}
