/*
 * Builds the page from its markup, then flips the back button for right-to-left languages.
 */
using MIDALIA.Core.Classes;
using Xamarin.Forms;

namespace MIDALIA.Forms.Views.Actions
{
    public partial class ActionDetailPage : ContentPage
    {
        public ActionDetailPage()
        {
            InitializeComponent();

            // Must run after InitializeComponent, which creates BackButton.
            if (Settings.IsRightToLeftLanguage)
                BackButton.Rotation = 180;
        }
    }
}
