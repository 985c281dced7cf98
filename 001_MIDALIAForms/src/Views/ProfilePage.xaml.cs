/*
 * Profile page that, on tablets, rearranges its grid so the picture and form sit side by side with
 * the buttons spanning both columns.
 */
using MIDALIA.Core.Interfaces.Utils;
using Xamarin.Forms;

namespace MIDALIA.Forms.Views
{
    public partial class ProfilePage : ContentPage, IViewResizer
    {
        public ProfilePage()
        {
            // This must run first, because the layout change below uses the named grid elements it
            // creates.
            InitializeComponent();
            if (Device.Idiom == TargetIdiom.Tablet)
                RecalculateViewElementsPositions();
        }

        public void RecalculateViewElementsPositions()
        {
            // New column definitions default to star width, so the two columns split the width
            // evenly.
            ContentGrid.ColumnDefinitions.Add(new ColumnDefinition());
            ContentGrid.ColumnDefinitions.Add(new ColumnDefinition());

            Grid.SetColumn(ProfilePicture, 0);
            Grid.SetRow(ProfilePicture, 0);
            Grid.SetRowSpan(ProfilePicture, 2);

            Grid.SetColumn(Form, 1);
            Grid.SetRow(Form, 0);
            Grid.SetRowSpan(Form, 2);

            Grid.SetColumnSpan(FunctionalButtons, 2);
        }
    }
}
