/*
 * Shows Items as fixed-size tiles in a wrapping FlexLayout inside a ScrollView, wrapped in a
 * RefreshView whose refreshing state and command come from this control's properties. CreateTile
 * builds one tile per item. Each tile shows the item's Name, turns green through a trigger while
 * the item's IsSelected is true, and on tap sends the item to SelectWorkAreaCommand, bound from
 * this control so the page supplies one command for all tiles.
 */
using System.Collections;
using System.Windows.Input;
using MIDALIA.Forms.Classes;
using Xamarin.Forms;

namespace MIDALIA.Forms.Controls.WorkAreas
{
    /// <summary>
    /// The refreshable grid of work areas: a tap on a tile runs SelectWorkAreaCommand with its area,
    /// and the selected area's tile is green.
    /// </summary>
    public class AreasGridControl : ContentView
    {
        public static readonly BindableProperty ItemsProperty = BindableProperty.Create(nameof(Items), typeof(IEnumerable), typeof(AreasGridControl));

        /// <summary>
        /// Defaults to TwoWay, so a page binding without an explicit mode also receives the
        /// refreshing state the RefreshView writes back when the user pulls to refresh.
        /// </summary>
        public static readonly BindableProperty IsRefreshingProperty = BindableProperty.Create(nameof(IsRefreshing), typeof(bool), typeof(AreasGridControl), false, BindingMode.TwoWay);

        public static readonly BindableProperty RefreshCommandProperty = BindableProperty.Create(nameof(RefreshCommand), typeof(ICommand), typeof(AreasGridControl));

        public static readonly BindableProperty SelectWorkAreaCommandProperty = BindableProperty.Create(nameof(SelectWorkAreaCommand), typeof(ICommand), typeof(AreasGridControl));

        public static readonly BindableProperty GridMarginProperty = BindableProperty.Create(nameof(GridMargin), typeof(Thickness), typeof(AreasGridControl), new Thickness(20));

        public static readonly BindableProperty GridRowSpacingProperty = BindableProperty.Create(nameof(GridRowSpacing), typeof(double), typeof(AreasGridControl), 10d);

        public AreasGridControl()
        {
            var tiles = new FlexLayout { Wrap = FlexWrap.Wrap, JustifyContent = FlexJustify.Start };
            // GridMargin is bound to the FlexLayout's Margin, so it surrounds the whole set of
            // tiles, not each tile.
            tiles.SetBinding(MarginProperty, new Binding(nameof(GridMargin), source: this));
            BindableLayout.SetItemTemplate(tiles, new DataTemplate(CreateTile));
            tiles.SetBinding(BindableLayout.ItemsSourceProperty, new Binding(nameof(Items), source: this));

            var refreshView = new RefreshView { Content = new ScrollView { Content = tiles } };
            refreshView.SetBinding(RefreshView.IsRefreshingProperty, new Binding(nameof(IsRefreshing), source: this));
            refreshView.SetBinding(RefreshView.CommandProperty, new Binding(nameof(RefreshCommand), source: this));
            Content = refreshView;
        }

        public IEnumerable Items
        {
            get => (IEnumerable)GetValue(ItemsProperty);
            set => SetValue(ItemsProperty, value);
        }

        public bool IsRefreshing
        {
            get => (bool)GetValue(IsRefreshingProperty);
            set => SetValue(IsRefreshingProperty, value);
        }

        public ICommand RefreshCommand
        {
            get => (ICommand)GetValue(RefreshCommandProperty);
            set => SetValue(RefreshCommandProperty, value);
        }

        public ICommand SelectWorkAreaCommand
        {
            get => (ICommand)GetValue(SelectWorkAreaCommandProperty);
            set => SetValue(SelectWorkAreaCommandProperty, value);
        }

        public Thickness GridMargin
        {
            get => (Thickness)GetValue(GridMarginProperty);
            set => SetValue(GridMarginProperty, value);
        }

        public double GridRowSpacing
        {
            get => (double)GetValue(GridRowSpacingProperty);
            set => SetValue(GridRowSpacingProperty, value);
        }

        private View CreateTile()
        {
            var name = new Label { HorizontalTextAlignment = TextAlignment.Center, VerticalTextAlignment = TextAlignment.Center };
            name.SetBinding(Label.TextProperty, "Name");
            // GridRowSpacing is read once per tile, when the tile is created, not bound, and half
            // of it becomes the tile's uniform margin. With the default of 10, each tile gets 5 on
            // all sides, so neighbouring tiles sit 10 apart both ways. Changing it later affects
            // only tiles created afterwards.
            var tile = new Frame { Content = name, WidthRequest = 200, HeightRequest = 100, CornerRadius = 5, Margin = GridRowSpacing / 2 };
            // The trigger watches IsSelected on the item; while it is true the frame's background
            // is the GreenColor resource, and when it turns false the setter is undone and the
            // frame's own colour returns.
            var selected = new DataTrigger(typeof(Frame)) { Binding = new Binding("IsSelected"), Value = true };
            selected.Setters.Add(new Setter { Property = BackgroundColorProperty, Value = ResourceHelper.GetValueFromResources<Color>("GreenColor") });
            tile.Triggers.Add(selected);

            var tap = new TapGestureRecognizer();
            tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding(nameof(SelectWorkAreaCommand), source: this));
            // The "." parameter is the tile's item, since each tile made from the template has its
            // item as binding context.
            tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
            tile.GestureRecognizers.Add(tap);
            return tile;
        }
    }
}
