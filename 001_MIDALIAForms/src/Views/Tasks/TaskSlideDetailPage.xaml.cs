/*
 * Code-behind for a page that mirrors its back button for right-to-left languages and stops media
 * playback when Page_Disappearing runs.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MIDALIA.Forms.Views.Tasks
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TaskSlideDetailPage : ContentPage
    {
        public TaskSlideDetailPage()
        {
            InitializeComponent();
            if (Core.Classes.Settings.IsRightToLeftLanguage)
                BackButton.Rotation = 180;
        }

        private async void Page_Disappearing(object sender, EventArgs e)
        {
            // Stopping the shared player keeps playback from continuing after the page goes away.
            await MediaManager.CrossMediaManager.Current.MediaPlayer.Stop();
        }
    }
}
