namespace MIDALIA.Forms.PhoneViews.Menu
{
    /// <summary>
    /// The tabs of the menu, by their TabIndex. (In Core.Classes or Forms.Classes the name would
    /// clash with Xamarin.Forms.Tab in the menu page.)
    /// </summary>
    public enum Tab
    {
        HOME = 0
    }
}
