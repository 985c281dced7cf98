/*
 * Page code-behind that loads its XAML layout and stops the app-wide CrossMediaManager player from
 * an event handler.
 */
using System;
using MIDALIA.Core.ViewModels.Shared;
using Xamarin.Forms;
using MediaManager;
using MIDALIA.Forms.Classes;

namespace MIDALIA.Forms.Views.Shared
{
    public partial class ItemsDetailPage : ContentPage
    {
        public ItemsDetailPage()
        {
            InitializeComponent();
            
        }

        /// <summary>
        /// Async void matches the event-handler signature, so whatever raised the event does not
        /// wait for Stop to finish.
        /// </summary>
        async void Page_Disappearing(object sender, System.EventArgs e)
        {
            await CrossMediaManager.Current.MediaPlayer.Stop();
        }
    }
}
