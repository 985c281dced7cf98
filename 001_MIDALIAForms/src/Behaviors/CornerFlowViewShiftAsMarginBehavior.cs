using PanCardView;
using Xamarin.Forms;

namespace MIDALIA.Forms.Behaviors
{
    /// <summary>
    /// Lets the cards beside the selected one show Margin into the cover flow from its sides.
    /// </summary>
    public class CornerFlowViewShiftAsMarginBehavior : Behavior<CoverFlowView>
    {
        public double Margin { get; set; }

        protected override void OnAttachedTo(CoverFlowView bindable)
        {
            base.OnAttachedTo(bindable);
            bindable.PositionShiftValue = Margin;
        }
    }
}
