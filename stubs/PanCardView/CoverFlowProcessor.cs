// Stand-in for PanCardView's CoverFlowProcessor (PanCardView.Processors): how CoverFlowView shows the cards beside the selected one.
namespace PanCardView.Processors
{
    public class CoverFlowProcessor
    {
        /// <summary>
        /// The opacity of the side cards (0 to 1).
        /// </summary>
        public double OpacityFactor { get; set; } = 1;

        /// <summary>
        /// The scale of the side cards (0 to 1).
        /// </summary>
        public double ScaleFactor { get; set; } = 1;
    }
}
