// Stand-in for PanCardView's CoverFlowView (PanCardView): a plain Xamarin.Forms layout that shows the selected item's card from ItemTemplate with its neighbours beside it, scaled and faded by the processor, keeps SelectedIndex and SelectedItem in step with ItemsSource and moves the selection on a horizontal swipe.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Input;
using PanCardView.Processors;
using Xamarin.Forms;

namespace PanCardView
{
    public class CoverFlowView : Layout<View>
    {
        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(CoverFlowView), default(IEnumerable),
                propertyChanged: OnItemsSourceChanged);

        public static readonly BindableProperty ItemTemplateProperty =
            BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(CoverFlowView), default(DataTemplate),
                propertyChanged: (b, o, n) => ((CoverFlowView)b).UpdateCards(true));

        public static readonly BindableProperty SelectedIndexProperty =
            BindableProperty.Create(nameof(SelectedIndex), typeof(int), typeof(CoverFlowView), -1, BindingMode.TwoWay,
                propertyChanged: (b, o, n) => ((CoverFlowView)b).OnSelectedIndexChanged());

        public static readonly BindableProperty SelectedItemProperty =
            BindableProperty.Create(nameof(SelectedItem), typeof(object), typeof(CoverFlowView), default(object), BindingMode.TwoWay,
                propertyChanged: (b, o, n) => ((CoverFlowView)b).OnSelectedItemChanged());

        public static readonly BindableProperty IsCyclicalProperty =
            BindableProperty.Create(nameof(IsCyclical), typeof(bool), typeof(CoverFlowView), false,
                propertyChanged: (b, o, n) => ((CoverFlowView)b).UpdateCards(false));

        public static readonly BindableProperty IsRightToLeftFlowDirectionEnabledProperty =
            BindableProperty.Create(nameof(IsRightToLeftFlowDirectionEnabled), typeof(bool), typeof(CoverFlowView), false,
                propertyChanged: (b, o, n) => ((CoverFlowView)b).InvalidateLayout());

        public static readonly BindableProperty IsPanInteractionEnabledProperty =
            BindableProperty.Create(nameof(IsPanInteractionEnabled), typeof(bool), typeof(CoverFlowView), true);

        public static readonly BindableProperty ItemSwipedCommandProperty =
            BindableProperty.Create(nameof(ItemSwipedCommand), typeof(ICommand), typeof(CoverFlowView), default(ICommand));

        public static readonly BindableProperty PositionShiftValueProperty =
            BindableProperty.Create(nameof(PositionShiftValue), typeof(double), typeof(CoverFlowView), 0.0,
                propertyChanged: (b, o, n) => ((CoverFlowView)b).InvalidateLayout());

        public static readonly BindableProperty SwipeThresholdDistanceProperty =
            BindableProperty.Create(nameof(SwipeThresholdDistance), typeof(double), typeof(CoverFlowView), 100.0);

        readonly CoverFlowProcessor processor;
        List<object> items = new List<object>();
        // The realised cards and their place: -1 before the selected card, 0 the selected one, 1 after it.
        Dictionary<View, int> cards = new Dictionary<View, int>();
        bool selecting;
        double panX;

        public CoverFlowView(CoverFlowProcessor processor)
        {
            this.processor = processor;
            var pan = new PanGestureRecognizer();
            pan.PanUpdated += OnPanUpdated;
            GestureRecognizers.Add(pan);
        }

        /// <summary>
        /// Raised when the items or the selection change (for the IndicatorsControl inside).
        /// </summary>
        internal event EventHandler Changed;

        internal int ItemCount => items.Count;

        public IEnumerable ItemsSource
        {
            get => (IEnumerable)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public DataTemplate ItemTemplate
        {
            get => (DataTemplate)GetValue(ItemTemplateProperty);
            set => SetValue(ItemTemplateProperty, value);
        }

        public int SelectedIndex
        {
            get => (int)GetValue(SelectedIndexProperty);
            set => SetValue(SelectedIndexProperty, value);
        }

        public object SelectedItem
        {
            get => GetValue(SelectedItemProperty);
            set => SetValue(SelectedItemProperty, value);
        }

        public bool IsCyclical
        {
            get => (bool)GetValue(IsCyclicalProperty);
            set => SetValue(IsCyclicalProperty, value);
        }

        /// <summary>
        /// True lays the next card out on the left and takes a swipe to the right to it.
        /// </summary>
        public bool IsRightToLeftFlowDirectionEnabled
        {
            get => (bool)GetValue(IsRightToLeftFlowDirectionEnabledProperty);
            set => SetValue(IsRightToLeftFlowDirectionEnabledProperty, value);
        }

        public bool IsPanInteractionEnabled
        {
            get => (bool)GetValue(IsPanInteractionEnabledProperty);
            set => SetValue(IsPanInteractionEnabledProperty, value);
        }

        /// <summary>
        /// Executed after a swipe moved the selection, with the item swiped away.
        /// </summary>
        public ICommand ItemSwipedCommand
        {
            get => (ICommand)GetValue(ItemSwipedCommandProperty);
            set => SetValue(ItemSwipedCommandProperty, value);
        }

        /// <summary>
        /// How far the neighbouring cards reach into the view from its sides.
        /// </summary>
        public double PositionShiftValue
        {
            get => (double)GetValue(PositionShiftValueProperty);
            set => SetValue(PositionShiftValueProperty, value);
        }

        public double SwipeThresholdDistance
        {
            get => (double)GetValue(SwipeThresholdDistanceProperty);
            set => SetValue(SwipeThresholdDistanceProperty, value);
        }

        static void OnItemsSourceChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var view = (CoverFlowView)bindable;
            if (oldValue is INotifyCollectionChanged oldItems)
                oldItems.CollectionChanged -= view.OnItemsChanged;
            if (newValue is INotifyCollectionChanged newItems)
                newItems.CollectionChanged += view.OnItemsChanged;
            view.OnItemsChanged(null, null);
        }

        /// <summary>
        /// Keeps the selected item where it is still in the list, else the index, moved into the list;
        /// an empty list selects nothing (-1).
        /// </summary>
        void OnItemsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            items = ItemsSource?.Cast<object>().ToList() ?? new List<object>();
            var index = items.IndexOf(SelectedItem);
            Select(index >= 0 || items.Count == 0 ? index : Math.Clamp(SelectedIndex, 0, items.Count - 1));
        }

        void OnSelectedIndexChanged()
        {
            if (!selecting)
                Select(SelectedIndex);
        }

        void OnSelectedItemChanged()
        {
            if (!selecting)
                Select(items.IndexOf(SelectedItem));
        }

        /// <summary>
        /// An index outside the list is kept (the list may come later) with no selected item.
        /// </summary>
        void Select(int index)
        {
            selecting = true;
            SelectedIndex = index;
            SelectedItem = index >= 0 && index < items.Count ? items[index] : null;
            selecting = false;
            UpdateCards(false);
        }

        void UpdateCards(bool newTemplate)
        {
            var old = cards;
            cards = new Dictionary<View, int>();
            var selected = SelectedIndex;
            for (var place = -1; place <= 1 && selected >= 0 && selected < items.Count; place++)
            {
                var index = IsCyclical ? (selected + place + items.Count) % items.Count : selected + place;
                if (index < 0 || index >= items.Count || (place != 0 && index == selected))
                    continue;
                var item = items[index];
                var card = (newTemplate ? null : old.Keys.FirstOrDefault(v => v.BindingContext == item && !cards.ContainsKey(v))) ?? CreateCard(item);
                if (card == null)
                    continue;
                cards[card] = place;
                card.Scale = place == 0 ? 1 : processor.ScaleFactor;
                card.Opacity = place == 0 ? 1 : processor.OpacityFactor;
            }

            foreach (var card in old.Keys.Where(c => !cards.ContainsKey(c)))
                Children.Remove(card);
            foreach (var card in cards.Keys.Where(c => !Children.Contains(c)))
                Children.Insert(0, card);
            InvalidateLayout();
            Changed?.Invoke(this, EventArgs.Empty);
        }

        View CreateCard(object item)
        {
            var template = ItemTemplate is DataTemplateSelector selector ? selector.SelectTemplate(item, this) : ItemTemplate;
            var content = template?.CreateContent();
            var card = content as View ?? (content as ViewCell)?.View;
            if (card != null)
                card.BindingContext = item;
            return card;
        }

        /// <summary>
        /// The cards stay put while the finger moves, because only the release is checked against
        /// SwipeThresholdDistance; the selection then jumps with no animation, and side cards keep
        /// the processor's fixed scale and opacity. PanCardView's CoverFlowView instead moves,
        /// scales and fades the cards along with the pan and animates them into place.
        /// </summary>
        void OnPanUpdated(object sender, PanUpdatedEventArgs e)
        {
            if (e.StatusType == GestureStatus.Running)
            {
                panX = e.TotalX;
                return;
            }

            var distance = panX;
            panX = 0;
            if (e.StatusType != GestureStatus.Completed || !IsPanInteractionEnabled || Math.Abs(distance) < SwipeThresholdDistance)
                return;

            // A swipe to the left brings the next card, or the previous one when flowing right to left.
            var index = SelectedIndex + ((distance < 0) != IsRightToLeftFlowDirectionEnabled ? 1 : -1);
            if (IsCyclical && items.Count > 0)
                index = (index + items.Count) % items.Count;
            if (index < 0 || index >= items.Count || index == SelectedIndex)
                return;

            var swiped = SelectedItem;
            Select(index);
            if (ItemSwipedCommand?.CanExecute(swiped) == true)
                ItemSwipedCommand.Execute(swiped);
        }

        protected override SizeRequest OnMeasure(double widthConstraint, double heightConstraint)
        {
            var selected = cards.FirstOrDefault(c => c.Value == 0).Key;
            return selected?.Measure(widthConstraint, heightConstraint, MeasureFlags.IncludeMargins) ?? new SizeRequest();
        }

        /// <summary>
        /// The selected card fills the view; its neighbours stand a view's width away, less PositionShiftValue.
        /// Other children (an IndicatorsControl) lie over the cards.
        /// </summary>
        protected override void LayoutChildren(double x, double y, double width, double height)
        {
            var step = (width - PositionShiftValue) * (IsRightToLeftFlowDirectionEnabled ? -1 : 1);
            foreach (var child in Children)
            {
                var shift = cards.TryGetValue(child, out var place) ? place * step : 0;
                LayoutChildIntoBoundingRegion(child, new Rectangle(x + shift, y, width, height));
            }
        }
    }
}
