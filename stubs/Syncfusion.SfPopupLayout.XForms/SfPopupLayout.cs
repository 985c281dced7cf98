// Stand-in for Syncfusion's SfPopupLayout, PopupLayout, PopupView and PopupStyle
// (Syncfusion.SfPopupLayout.XForms): a modal popup built from plain Xamarin.Forms views, with only
// the members this app uses.
using Xamarin.Forms;

namespace Syncfusion.XForms.PopupLayout
{
    /// <summary>
    /// Only AlignTop exists here, and the RelativePosition property is never read: when
    /// RelativeView is set, the open popup is always placed with its bottom edge at that view's top
    /// edge and its left edge at the view's left edge, whereas Syncfusion's enum offers further
    /// positions around the view.
    /// </summary>
    public enum RelativePosition
    {
        AlignTop
    }

    /// <summary>
    /// Shows Content, and over it, while IsOpen, PopupView on a dimmed overlay: centred, or above
    /// RelativeView when that is set. A tap on the overlay or on the close button dismisses the
    /// popup and writes IsOpen back as false.
    /// </summary>
    [ContentProperty("Content")]
    public class PopupLayout : Grid
    {
        public static readonly BindableProperty ContentProperty =
            BindableProperty.Create(nameof(Content), typeof(View), typeof(PopupLayout), default(View),
                propertyChanged: OnContentChanged);

        public static readonly BindableProperty IsOpenProperty =
            BindableProperty.Create(nameof(IsOpen), typeof(bool), typeof(PopupLayout), false, BindingMode.TwoWay,
                propertyChanged: (b, o, n) => ((PopupLayout)b).UpdateOpen());

        public static readonly BindableProperty PopupViewProperty =
            BindableProperty.Create(nameof(PopupView), typeof(PopupView), typeof(PopupLayout), default(PopupView),
                propertyChanged: OnPopupViewChanged);

        public static readonly BindableProperty RelativePositionProperty =
            BindableProperty.Create(nameof(RelativePosition), typeof(RelativePosition), typeof(PopupLayout), RelativePosition.AlignTop);

        public static readonly BindableProperty RelativeViewProperty =
            BindableProperty.Create(nameof(RelativeView), typeof(View), typeof(PopupLayout), default(View));

        /// <summary>
        /// The dim colour of the overlay is fixed here, with no property to change it.
        /// </summary>
        readonly AbsoluteLayout overlay = new AbsoluteLayout { IsVisible = false, BackgroundColor = Color.FromRgba(0, 0, 0, 0.4) };

        public PopupLayout()
        {
            var tap = new TapGestureRecognizer();
            tap.Tapped += (s, e) => Dismiss();
            overlay.GestureRecognizers.Add(tap);
            Children.Add(overlay);
            PopupView = new PopupView();
        }

        public View Content
        {
            get => (View)GetValue(ContentProperty);
            set => SetValue(ContentProperty, value);
        }

        public bool IsOpen
        {
            get => (bool)GetValue(IsOpenProperty);
            set => SetValue(IsOpenProperty, value);
        }

        public PopupView PopupView
        {
            get => (PopupView)GetValue(PopupViewProperty);
            set => SetValue(PopupViewProperty, value);
        }

        public RelativePosition RelativePosition
        {
            get => (RelativePosition)GetValue(RelativePositionProperty);
            set => SetValue(RelativePositionProperty, value);
        }

        public View RelativeView
        {
            get => (View)GetValue(RelativeViewProperty);
            set => SetValue(RelativeViewProperty, value);
        }

        public void Show()
        {
            IsOpen = true;
        }

        public void Dismiss()
        {
            IsOpen = false;
        }

        static void OnContentChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var layout = (PopupLayout)bindable;
            if (oldValue is View oldContent)
            {
                layout.Children.Remove(oldContent);
            }
            if (newValue is View newContent)
            {
                layout.Children.Insert(0, newContent);
            }
        }

        static void OnPopupViewChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var layout = (PopupLayout)bindable;
            if (oldValue is View oldPopupView)
            {
                layout.overlay.Children.Remove(oldPopupView);
            }
            if (newValue is View newPopupView)
            {
                layout.overlay.Children.Add(newPopupView);
            }
            layout.UpdateOpen();
        }

        /// <summary>
        /// Shows or hides the overlay; on opening, makes the popup's views anew from its templates.
        /// </summary>
        void UpdateOpen()
        {
            overlay.IsVisible = IsOpen;
            if (!IsOpen || PopupView == null)
            {
                return;
            }
            PopupView.Build(this);
            if (RelativeView == null)
            {
                AbsoluteLayout.SetLayoutFlags(PopupView, AbsoluteLayoutFlags.PositionProportional);
                AbsoluteLayout.SetLayoutBounds(PopupView, new Rectangle(0.5, 0.5, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));
                return;
            }
            var height = PopupView.Measure(Width, Height, MeasureFlags.IncludeMargins).Request.Height;
            var origin = Origin(this);
            var position = Origin(RelativeView).Offset(-origin.X, -origin.Y);
            AbsoluteLayout.SetLayoutFlags(PopupView, AbsoluteLayoutFlags.None);
            AbsoluteLayout.SetLayoutBounds(PopupView, new Rectangle(position.X, position.Y - height, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));
        }

        /// <summary>
        /// Where the view is on the page.
        /// </summary>
        static Point Origin(VisualElement view)
        {
            var point = Point.Zero;
            for (var element = view; element != null; element = element.Parent as VisualElement)
            {
                point = point.Offset(element.X, element.Y);
                if (element.Parent is ScrollView scrollView)
                {
                    point = point.Offset(-scrollView.ScrollX, -scrollView.ScrollY);
                }
            }
            return point;
        }
    }

    public class SfPopupLayout : PopupLayout
    {
    }

    /// <summary>
    /// The popup: its header (with a close button), its content and its footer, made from their
    /// templates each time it opens; they take the popup layout's binding context.
    /// </summary>
    public class PopupView : ContentView
    {
        public static readonly BindableProperty ContentTemplateProperty =
            BindableProperty.Create(nameof(ContentTemplate), typeof(DataTemplate), typeof(PopupView), default(DataTemplate));

        public static readonly BindableProperty HeaderTemplateProperty =
            BindableProperty.Create(nameof(HeaderTemplate), typeof(DataTemplate), typeof(PopupView), default(DataTemplate));

        public static readonly BindableProperty FooterTemplateProperty =
            BindableProperty.Create(nameof(FooterTemplate), typeof(DataTemplate), typeof(PopupView), default(DataTemplate));

        public static readonly BindableProperty ShowHeaderProperty =
            BindableProperty.Create(nameof(ShowHeader), typeof(bool), typeof(PopupView), true);

        public static readonly BindableProperty ShowFooterProperty =
            BindableProperty.Create(nameof(ShowFooter), typeof(bool), typeof(PopupView), true);

        public static readonly BindableProperty ShowCloseButtonProperty =
            BindableProperty.Create(nameof(ShowCloseButton), typeof(bool), typeof(PopupView), true);

        public static readonly BindableProperty HeaderHeightProperty =
            BindableProperty.Create(nameof(HeaderHeight), typeof(double), typeof(PopupView), -1.0);

        public static readonly BindableProperty FooterHeightProperty =
            BindableProperty.Create(nameof(FooterHeight), typeof(double), typeof(PopupView), -1.0);

        public static readonly BindableProperty PopupStyleProperty =
            BindableProperty.Create(nameof(PopupStyle), typeof(PopupStyle), typeof(PopupView), default(PopupStyle));

        public DataTemplate ContentTemplate
        {
            get => (DataTemplate)GetValue(ContentTemplateProperty);
            set => SetValue(ContentTemplateProperty, value);
        }

        public DataTemplate HeaderTemplate
        {
            get => (DataTemplate)GetValue(HeaderTemplateProperty);
            set => SetValue(HeaderTemplateProperty, value);
        }

        public DataTemplate FooterTemplate
        {
            get => (DataTemplate)GetValue(FooterTemplateProperty);
            set => SetValue(FooterTemplateProperty, value);
        }

        public bool ShowHeader
        {
            get => (bool)GetValue(ShowHeaderProperty);
            set => SetValue(ShowHeaderProperty, value);
        }

        public bool ShowFooter
        {
            get => (bool)GetValue(ShowFooterProperty);
            set => SetValue(ShowFooterProperty, value);
        }

        public bool ShowCloseButton
        {
            get => (bool)GetValue(ShowCloseButtonProperty);
            set => SetValue(ShowCloseButtonProperty, value);
        }

        public double HeaderHeight
        {
            get => (double)GetValue(HeaderHeightProperty);
            set => SetValue(HeaderHeightProperty, value);
        }

        public double FooterHeight
        {
            get => (double)GetValue(FooterHeightProperty);
            set => SetValue(FooterHeightProperty, value);
        }

        public PopupStyle PopupStyle
        {
            get => (PopupStyle)GetValue(PopupStyleProperty);
            set => SetValue(PopupStyleProperty, value);
        }

        internal void Build(PopupLayout layout)
        {
            var parts = new StackLayout { Spacing = 0 };
            if (ShowHeader)
            {
                var header = new Grid { HeightRequest = HeaderHeight, Children = { Create(HeaderTemplate) } };
                if (ShowCloseButton)
                {
                    var close = new Button { Text = "×", HorizontalOptions = LayoutOptions.End, VerticalOptions = LayoutOptions.Start };
                    close.Clicked += (s, e) => layout.Dismiss();
                    header.Children.Add(close);
                }
                parts.Children.Add(header);
            }
            parts.Children.Add(new ContentView { Content = Create(ContentTemplate), VerticalOptions = LayoutOptions.FillAndExpand });
            if (ShowFooter)
            {
                parts.Children.Add(new ContentView { Content = Create(FooterTemplate), HeightRequest = FooterHeight });
            }
            Content = new Frame
            {
                Padding = 0,
                HasShadow = false,
                BackgroundColor = Color.White,
                CornerRadius = (float)(PopupStyle?.CornerRadius ?? 0),
                Content = parts
            };
        }

        /// <summary>
        /// The view of a template: its content, or the View of its ViewCell; an empty view without one.
        /// </summary>
        static View Create(DataTemplate template)
        {
            var content = template?.CreateContent();
            return content is ViewCell cell ? cell.View : content as View ?? new ContentView();
        }
    }

    /// <summary>
    /// Only CornerRadius is kept here, and it is applied to the popup's frame; Syncfusion's
    /// PopupStyle also has properties such as header and border colours, which this stub lacks, so
    /// the frame is always white with no shadow.
    /// </summary>
    public class PopupStyle : BindableObject
    {
        public static readonly BindableProperty CornerRadiusProperty =
            BindableProperty.Create(nameof(CornerRadius), typeof(double), typeof(PopupStyle), 0.0);

        public double CornerRadius
        {
            get => (double)GetValue(CornerRadiusProperty);
            set => SetValue(CornerRadiusProperty, value);
        }
    }
}

namespace Syncfusion.SfPopupLayout.XForms
{
    /// <summary>
    /// Placeholder: the app only imports this namespace.
    /// </summary>
    public static class SfPopupLayoutPlaceholder
    {
    }
}
