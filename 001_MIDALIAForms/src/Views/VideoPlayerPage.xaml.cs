/*
 * Plays the bound view model's video on the shared media player while the page is shown, and stops
 * that player when the page leaves.
 */
using System;
using MIDALIA.Core.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MIDALIA.Forms.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VideoPlayerPage : ContentPage
    {
        
        public VideoPlayerPage()
        {
	        InitializeComponent();
        }

        /// <summary>
        /// BindingContext must already be a VideoPlayerViewModel when the page appears, or the cast
        /// throws.
        /// </summary>
        private async void ContentPage_Appearing(object sender, EventArgs e)
        {
            // The shared player plays the video the view model was given, on the page's
            // CustomVideoView.
            await MediaManager.CrossMediaManager.Current.Play(((VideoPlayerViewModel)BindingContext).Video);
        }

        private async void ContentPage_Disappearing(object sender, EventArgs e)
        {
            
            // The player stops each time the page disappears, so returning to the page calls Play
            // again through the Appearing handler.
            await MediaManager.CrossMediaManager.Current.MediaPlayer.Stop();
        }
    }
}
