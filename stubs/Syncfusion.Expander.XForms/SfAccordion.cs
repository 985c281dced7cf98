// Stand-in for Syncfusion's SfAccordion, AccordionItem and their enums (Syncfusion.Expander.XForms): plain Xamarin.Forms views with only the members this app uses.
using System.Linq;
using Xamarin.Forms;

namespace Syncfusion.XForms.Expander
{
    public enum AnimationEasing
    {
        None
    }
}

namespace Syncfusion.XForms.Accordion
{
    using Syncfusion.XForms.Expander;

    public enum ExpandMode
    {
        SingleOrNone
    }

    /// <summary>A vertical stack of AccordionItems of which at most one is expanded; a Layout, so BindableLayout fills it.</summary>
    public class SfAccordion : StackLayout
    {
        public static readonly BindableProperty AnimationEasingProperty =
            BindableProperty.Create(nameof(AnimationEasing), typeof(AnimationEasing), typeof(SfAccordion), AnimationEasing.None);

        public static readonly BindableProperty ExpandModeProperty =
            BindableProperty.Create(nameof(ExpandMode), typeof(ExpandMode), typeof(SfAccordion), ExpandMode.SingleOrNone);

        public AnimationEasing AnimationEasing
        {
            get => (AnimationEasing)GetValue(AnimationEasingProperty);
            set => SetValue(AnimationEasingProperty, value);
        }

        public ExpandMode ExpandMode
        {
            get => (ExpandMode)GetValue(ExpandModeProperty);
            set => SetValue(ExpandModeProperty, value);
        }

        protected override void OnAdded(View view)
        {
            base.OnAdded(view);
            view.PropertyChanged += OnChildPropertyChanged;
        }

        protected override void OnRemoved(View view)
        {
            base.OnRemoved(view);
            view.PropertyChanged -= OnChildPropertyChanged;
        }

        void OnChildPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == AccordionItem.IsExpandedProperty.PropertyName && sender is AccordionItem item && item.IsExpanded)
            {
                foreach (var other in Children.OfType<AccordionItem>().Where(i => i != item))
                {
                    other.IsExpanded = false;
                }
            }
        }
    }

    /// <summary>An always visible Header over a Content that a tap on the header shows or hides.</summary>
    public class AccordionItem : StackLayout
    {
        public static readonly BindableProperty HeaderProperty =
            BindableProperty.Create(nameof(Header), typeof(View), typeof(AccordionItem), default(View),
                propertyChanged: (b, o, n) => ((AccordionItem)b).header.Content = (View)n);

        public static readonly BindableProperty ContentProperty =
            BindableProperty.Create(nameof(Content), typeof(View), typeof(AccordionItem), default(View),
                propertyChanged: (b, o, n) => ((AccordionItem)b).content.Content = (View)n);

        public static readonly BindableProperty IsExpandedProperty =
            BindableProperty.Create(nameof(IsExpanded), typeof(bool), typeof(AccordionItem), false,
                propertyChanged: (b, o, n) => ((AccordionItem)b).content.IsVisible = (bool)n);

        readonly ContentView header;
        readonly ContentView content;

        public AccordionItem()
        {
            Spacing = 0;
            header = new ContentView();
            var tap = new TapGestureRecognizer();
            tap.Tapped += (s, e) => IsExpanded = !IsExpanded;
            header.GestureRecognizers.Add(tap);
            content = new ContentView { IsVisible = false };
            Children.Add(header);
            Children.Add(content);
        }

        public View Header
        {
            get => (View)GetValue(HeaderProperty);
            set => SetValue(HeaderProperty, value);
        }

        public View Content
        {
            get => (View)GetValue(ContentProperty);
            set => SetValue(ContentProperty, value);
        }

        public bool IsExpanded
        {
            get => (bool)GetValue(IsExpandedProperty);
            set => SetValue(IsExpandedProperty, value);
        }
    }
}
