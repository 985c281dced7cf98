/*
 * Code-behind for a XAML page whose only added behaviour is stopping the shared media player's
 * playback once the page disappears.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace MIDALIA.Forms.Views.Actions
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ActionTaskTemplateFullDetailPage : ContentPage
    {
        public ActionTaskTemplateFullDetailPage()
        {
            InitializeComponent();

        }

        /// <summary>
        /// Declared async void to match the event handler signature, so nothing awaits it and any
        /// exception from Stop is not caught here.
        /// </summary>
        async void Page_Disappearing(System.Object sender, System.EventArgs e)
        {
            await MediaManager.CrossMediaManager.Current.MediaPlayer.Stop();
        }
    }
}
