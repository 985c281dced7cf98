/*
 * Subclasses Syncfusion's SfAutoComplete with an empty constructor, so it behaves like the base
 * control.
 */
namespace MIDALIA.Forms.Controls.CustomRenderers
{
    public class CustomAutoCompleteRenderer
        : Syncfusion.SfAutoComplete.XForms.SfAutoComplete
    {
        public CustomAutoCompleteRenderer()
        {
        }
    }
}
