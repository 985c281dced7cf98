using Syncfusion.SfBusyIndicator.XForms;

namespace MIDALIA.Forms.Helpers.Extensions
{
    public static class BusyIndicatorExtensions
    {
        /// <summary>
        /// Shows the busy indicator running, or hides it.
        /// </summary>
        public static void SetIsBusy(this SfBusyIndicator indicator, bool isBusy)
        {
            indicator.IsBusy = isBusy;
            indicator.IsVisible = isBusy;
        }
    }
}
