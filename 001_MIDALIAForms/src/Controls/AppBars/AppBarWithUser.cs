/*
 * Builds a three-column header: the QR button in an auto column, the title in the star column, and
 * the user's name with an icon in the last auto column. Commands and title come from the bar's
 * bindable properties through bindings sourced on the bar, so a page can bind them in XAML. The
 * name is read from Settings once and then refreshed whenever a message named after
 * Settings.FullName arrives.
 */
using System.Windows.Input;
using MIDALIA.Core.Classes;
using MIDALIA.Forms.Classes;
using MIDALIA.Forms.Controls.CustomLabels;
using Xamarin.Forms;

namespace MIDALIA.Forms.Controls.AppBars
{
    /// <summary>
    /// The header with the page title, a QR-code button and the logged-in user, whose tap opens the
    /// user popup.
    /// </summary>
    public class AppBarWithUser : Grid
    {
        public static readonly BindableProperty TitleProperty = BindableProperty.Create(nameof(Title), typeof(string), typeof(AppBarWithUser));

        public static readonly BindableProperty PopupCommandProperty = BindableProperty.Create(nameof(PopupCommand), typeof(ICommand), typeof(AppBarWithUser));

        /// <summary>
        /// Any non-null command shows the button, and setting it back to null hides it again.
        /// </summary>
        public static readonly BindableProperty QRButtonCommandProperty = BindableProperty.Create(nameof(QRButtonCommand), typeof(ICommand), typeof(AppBarWithUser),
            propertyChanged: (bindable, oldValue, newValue) => ((AppBarWithUser)bindable).qrButton.IsVisible = newValue != null);

        // The QR button shows only where the page binds a command to it.
        private readonly IconButton qrButton = new IconButton { Text = "\uE412", IsVisible = false };

        public AppBarWithUser()
        {
            BackgroundColor = Color.White;
            ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            qrButton.GestureRecognizers.Add(Tap(QRButtonCommandProperty));

            var title = new TitleLabel();
            title.SetBinding(Label.TextProperty, new Binding(nameof(Title), source: this));

            // Read once here; the subscription below keeps it current afterwards.
            var name = new LightTextLabel { Text = Settings.FullName, VerticalOptions = LayoutOptions.Center };
            // The name changes when the user saves the profile.
            MessagingCenter.Subscribe<object>(this, nameof(Settings.FullName), sender => name.Text = Settings.FullName);
            var user = new StackLayout { Orientation = StackOrientation.Horizontal, Children = { name, new IconButton { Text = "\uE7FD" } } };
            // A tap anywhere on the name or its icon runs PopupCommand.
            user.GestureRecognizers.Add(Tap(PopupCommandProperty));

            Children.Add(qrButton, 0, 0);
            Children.Add(title, 1, 0);
            Children.Add(user, 2, 0);
        }

        public string Title
        {
            get => (string)GetValue(TitleProperty);
            set => SetValue(TitleProperty, value);
        }

        public ICommand PopupCommand
        {
            get => (ICommand)GetValue(PopupCommandProperty);
            set => SetValue(PopupCommandProperty, value);
        }

        public ICommand QRButtonCommand
        {
            get => (ICommand)GetValue(QRButtonCommandProperty);
            set => SetValue(QRButtonCommandProperty, value);
        }

        /// <summary>
        /// Makes a tap gesture whose Command is bound by name to the given property of this bar, so
        /// replacing the command later reaches the gesture without rebuilding it; for example
        /// Tap(PopupCommandProperty) binds to PopupCommand.
        /// </summary>
        private TapGestureRecognizer Tap(BindableProperty command)
        {
            var tap = new TapGestureRecognizer();
            tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding(command.PropertyName, source: this));
            return tap;
        }
    }
}
