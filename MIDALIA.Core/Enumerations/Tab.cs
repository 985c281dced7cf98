namespace MIDALIA
{
    /// <summary>
    /// The menu's tabs, by their TabIndex. It stands in the namespace MIDALIA, above the pages, so
    /// that it is not mistaken for Xamarin.Forms.Tab.
    /// </summary>
    public enum Tab
    {
        HOME,
        CHECKLISTS,
        TASKS,
        AUDITS,
        ACTIONS,
        REPORTS
    }
}
