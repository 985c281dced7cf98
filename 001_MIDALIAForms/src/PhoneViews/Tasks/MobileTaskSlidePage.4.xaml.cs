using MIDALIA.Forms.Controls.ViewCells;
using Xamarin.Forms;

namespace MIDALIA.Forms.PhoneViews.Tasks
{
    public partial class MobileTaskSlidePage : ContentPage
    {
        private static DataTemplate CreateStepInstructionTemplate()
        {
            // The factory runs for each row, giving every row its own cell.
            return new DataTemplate(() => new StepInstructionViewCell());
        }
    }
}
