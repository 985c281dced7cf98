// Stand-in for PanCardView's IndicatorsControl (PanCardView.Controls): a row of Frames, one per item of the CoverFlowView it is placed in, the selected one in SelectedIndicatorStyle and the others in UnselectedIndicatorStyle.
using System;
using Xamarin.Forms;

namespace PanCardView.Controls
{
    public class IndicatorsControl : StackLayout
    {
        public static readonly BindableProperty SelectedIndicatorStyleProperty =
            BindableProperty.Create(nameof(SelectedIndicatorStyle), typeof(Style), typeof(IndicatorsControl), default(Style),
                propertyChanged: (b, o, n) => ((IndicatorsControl)b).Update());

        public static readonly BindableProperty UnselectedIndicatorStyleProperty =
            BindableProperty.Create(nameof(UnselectedIndicatorStyle), typeof(Style), typeof(IndicatorsControl), default(Style),
                propertyChanged: (b, o, n) => ((IndicatorsControl)b).Update());

        CoverFlowView coverFlow;

        public IndicatorsControl()
        {
            Orientation = StackOrientation.Horizontal;
        }

        public Style SelectedIndicatorStyle
        {
            get => (Style)GetValue(SelectedIndicatorStyleProperty);
            set => SetValue(SelectedIndicatorStyleProperty, value);
        }

        public Style UnselectedIndicatorStyle
        {
            get => (Style)GetValue(UnselectedIndicatorStyleProperty);
            set => SetValue(UnselectedIndicatorStyleProperty, value);
        }

        protected override void OnParentSet()
        {
            base.OnParentSet();
            if (coverFlow != null)
                coverFlow.Changed -= OnCoverFlowChanged;
            // Only a CoverFlowView parent drives the indicators here, through its Changed event,
            // and any other parent leaves the row empty; PanCardView's IndicatorsControl binds its
            // own SelectedIndex and ItemsCount to the parent cards view.
            coverFlow = Parent as CoverFlowView;
            if (coverFlow != null)
                coverFlow.Changed += OnCoverFlowChanged;
            Update();
        }

        void OnCoverFlowChanged(object sender, EventArgs e) => Update();

        void Update()
        {
            var count = coverFlow?.ItemCount ?? 0;
            while (Children.Count > count)
                Children.RemoveAt(Children.Count - 1);
            while (Children.Count < count)
                Children.Add(new Frame { WidthRequest = 10, HeightRequest = 10, CornerRadius = 5, Padding = 0, HasShadow = false });
            for (var i = 0; i < count; i++)
                Children[i].Style = i == coverFlow.SelectedIndex ? SelectedIndicatorStyle : UnselectedIndicatorStyle;
        }
    }
}
