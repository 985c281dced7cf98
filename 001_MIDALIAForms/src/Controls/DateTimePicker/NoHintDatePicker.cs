using Xamarin.Forms;

namespace MIDALIA.Forms.Controls.DateTimePicker
{
    /// <summary>
    /// A date picker drawn without the platform's hint line; the platform parts do the drawing.
    /// </summary>
    public class NoHintDatePicker : DatePicker
    {
    }
}
