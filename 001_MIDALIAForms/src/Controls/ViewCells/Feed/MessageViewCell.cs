/*
 * Builds a feed post as a grid with the avatar in an Auto column and, beside it, the author, date,
 * title, text and a bar of glyph labels. Each glyph and swipe item binds to a command on this cell
 * named by a string, and hands it the post that is the cell's binding context. CanModifyPost gates
 * both the menu glyph and the whole SwipeView, so a post that cannot be modified shows neither the
 * menu nor the edit and delete swipe items. Starting a swipe runs SwipeStartedCommand through
 * Execute with the same post.
 */
using System.Windows.Input;
using MIDALIA.Forms.Classes;
using Xamarin.Forms;

namespace MIDALIA.Forms.Controls.ViewCells.Feed
{
    /// <summary>
    /// A feed post: the author's picture and name, the date, title and text, and a bar to like it,
    /// see who liked it, open and add comments, and open its edit/delete menu. A post its reader
    /// may change also swipes open to edit or delete it. Every command runs with the post.
    /// </summary>
    public class MessageViewCell : ViewCell
    {
        public static readonly BindableProperty LikeCommandProperty = BindableProperty.Create(nameof(LikeCommand), typeof(ICommand), typeof(MessageViewCell));

        public static readonly BindableProperty CommentsCommandProperty = BindableProperty.Create(nameof(CommentsCommand), typeof(ICommand), typeof(MessageViewCell));

        public static readonly BindableProperty AddCommentCommandProperty = BindableProperty.Create(nameof(AddCommentCommand), typeof(ICommand), typeof(MessageViewCell));

        public static readonly BindableProperty DeleteCommentCommandProperty = BindableProperty.Create(nameof(DeleteCommentCommand), typeof(ICommand), typeof(MessageViewCell));

        public static readonly BindableProperty EditCommentCommandProperty = BindableProperty.Create(nameof(EditCommentCommand), typeof(ICommand), typeof(MessageViewCell));

        public static readonly BindableProperty EditDeleteItemCommandProperty = BindableProperty.Create(nameof(EditDeleteItemCommand), typeof(ICommand), typeof(MessageViewCell));

        public static readonly BindableProperty SwipeStartedCommandProperty = BindableProperty.Create(nameof(SwipeStartedCommand), typeof(ICommand), typeof(MessageViewCell));

        public static readonly BindableProperty LikedUsersCommandProperty = BindableProperty.Create(nameof(LikedUsersCommand), typeof(ICommand), typeof(MessageViewCell));

        public MessageViewCell()
        {
            var avatar = new CustomImageOnline { WidthRequest = 50, HeightRequest = 50, Aspect = Aspect.AspectFill, Placeholder = "profile.png" };
            avatar.SetBinding(CustomImage.ImageUrlProperty, "AvatarUrl");
            var author = new Label { FontFamily = ResourceHelper.GetValueFromResources<string>("RobotoBold") };
            author.SetBinding(Label.TextProperty, "Username");
            var date = new Label { FontSize = 11 };
            // The date is bound from ItemLocalDate and formatted by the
            // DateToDayFirstStringConverter resource, not by the label.
            date.SetBinding(Label.TextProperty, new Binding("ItemLocalDate", converter: ResourceHelper.GetValueFromResources<IValueConverter>("DateToDayFirstStringConverter")));
            var title = new Label { FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)) };
            title.SetBinding(Label.TextProperty, "Title");
            var text = new Label();
            text.SetBinding(Label.TextProperty, "Description");

            var menu = CreateButton("\uE5D4", nameof(EditDeleteItemCommand));
            // EndAndExpand pushes the menu glyph to the right end of the horizontal bar, after the
            // four action glyphs.
            menu.HorizontalOptions = LayoutOptions.EndAndExpand;
            menu.SetBinding(VisualElement.IsVisibleProperty, "CanModifyPost");
            // The order of the children is their order on screen: like, liked users, comments, add
            // comment, then the menu, spaced 20 apart.
            var bar = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 20,
                Children =
                {
                    CreateButton("\uE8DC", nameof(LikeCommand)),
                    CreateButton("\uE7FB", nameof(LikedUsersCommand)),
                    CreateButton("\uE0B9", nameof(CommentsCommand)),
                    CreateButton("\uE266", nameof(AddCommentCommand)),
                    menu
                }
            };

            var post = new Grid
            {
                Padding = 10,
                BackgroundColor = Color.White,
                ColumnDefinitions = { new ColumnDefinition { Width = GridLength.Auto }, new ColumnDefinition() }
            };
            post.Children.Add(avatar, 0, 0);
            post.Children.Add(new StackLayout { Children = { author, date, title, text, bar } }, 1, 0);

            var swipe = new SwipeView { Content = post };
            // When CanModifyPost is false the SwipeView is disabled, so the edit and delete items
            // added below cannot be revealed.
            swipe.SetBinding(SwipeView.IsEnabledProperty, "CanModifyPost");
            swipe.RightItems.Add(CreateSwipeItem("\uE3C9", "GreenColor", nameof(EditCommentCommand)));
            swipe.RightItems.Add(CreateSwipeItem("\uE872", "RedColor", nameof(DeleteCommentCommand)));
            // SwipeStarted is an event, not a command property, so it is forwarded by hand;
            // Execute passes the post, just as the bound parameters do.
            swipe.SwipeStarted += (s, e) => Execute(SwipeStartedCommand);
            View = swipe;
        }

        public ICommand LikeCommand
        {
            get => (ICommand)GetValue(LikeCommandProperty);
            set => SetValue(LikeCommandProperty, value);
        }

        public ICommand CommentsCommand
        {
            get => (ICommand)GetValue(CommentsCommandProperty);
            set => SetValue(CommentsCommandProperty, value);
        }

        public ICommand AddCommentCommand
        {
            get => (ICommand)GetValue(AddCommentCommandProperty);
            set => SetValue(AddCommentCommandProperty, value);
        }

        public ICommand DeleteCommentCommand
        {
            get => (ICommand)GetValue(DeleteCommentCommandProperty);
            set => SetValue(DeleteCommentCommandProperty, value);
        }

        public ICommand EditCommentCommand
        {
            get => (ICommand)GetValue(EditCommentCommandProperty);
            set => SetValue(EditCommentCommandProperty, value);
        }

        public ICommand EditDeleteItemCommand
        {
            get => (ICommand)GetValue(EditDeleteItemCommandProperty);
            set => SetValue(EditDeleteItemCommandProperty, value);
        }

        public ICommand SwipeStartedCommand
        {
            get => (ICommand)GetValue(SwipeStartedCommandProperty);
            set => SetValue(SwipeStartedCommandProperty, value);
        }

        public ICommand LikedUsersCommand
        {
            get => (ICommand)GetValue(LikedUsersCommandProperty);
            set => SetValue(LikedUsersCommandProperty, value);
        }

        /// <summary>
        /// A glyph that runs the cell's command of that name with the post.
        /// </summary>
        private Label CreateButton(string glyph, string command)
        {
            // The button is a Label showing a glyph from the MaterialFontFamily resource; taps
            // come from a gesture recognizer, since a Label has no command of its own.
            var button = new Label
            {
                Text = glyph,
                FontSize = 24,
                FontFamily = ResourceHelper.GetValueFromResources<string>("MaterialFontFamily"),
                TextColor = ResourceHelper.GetValueFromResources<Color>("DarkerGreyColor")
            };
            var tap = new TapGestureRecognizer();
            // The command is looked up by the name passed in, on this cell; the name must match a
            // property here, which is why callers pass nameof, and a wrong name leaves the glyph
            // doing nothing.
            tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding(command, source: this));
            // The "." path binds to the label's own binding context, inherited from the cell, so
            // the parameter is the post.
            tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
            button.GestureRecognizers.Add(tap);
            return button;
        }

        /// <summary>
        /// Builds a swipe item with a white glyph on the background colour found under colorKey in
        /// the resources, running the named command of this cell with the post.
        /// </summary>
        private SwipeItem CreateSwipeItem(string glyph, string colorKey, string command)
        {
            var item = new SwipeItem
            {
                IconImageSource = new FontImageSource { Glyph = glyph, FontFamily = ResourceHelper.GetValueFromResources<string>("MaterialFontFamily"), Color = Color.White },
                BackgroundColor = ResourceHelper.GetValueFromResources<Color>(colorKey)
            };
            item.SetBinding(SwipeItem.CommandProperty, new Binding(command, source: this));
            // The parameter is taken from the cell's BindingContext through a binding to the cell,
            // so it follows the post when the cell is reused for another item.
            item.SetBinding(SwipeItem.CommandParameterProperty, new Binding(nameof(BindingContext), source: this));
            return item;
        }

        /// <summary>
        /// Runs the command with the current post only when the command is set and CanExecute
        /// returns true for it; a null command or a false answer does nothing.
        /// </summary>
        private void Execute(ICommand command)
        {
            if (command?.CanExecute(BindingContext) == true)
            {
                command.Execute(BindingContext);
            }
        }
    }
}
