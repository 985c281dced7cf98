using Xamarin.Forms;

namespace MIDALIA.Forms.Effects
{
    /// <summary>
    /// Translates the Done button of a picker's dialog; the platform parts implement it, and where
    /// none is registered the picker shows as it is.
    /// </summary>
    public class PickerDoneButtonTranslationEffect : RoutingEffect
    {
        public PickerDoneButtonTranslationEffect() : base("MIDALIA.PickerDoneButtonTranslationEffect")
        {
        }
    }
}
