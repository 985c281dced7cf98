namespace MIDALIA.Forms.Controls.Buttons
{
    /// <summary>
    /// The header button that opens the completed items.
    /// </summary>
    public class CompletedButton : NavigationBarButton
    {
    }
}
