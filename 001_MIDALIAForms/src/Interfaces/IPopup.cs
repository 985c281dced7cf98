using Syncfusion.XForms.PopupLayout;

namespace MIDALIA.Forms.Interfaces
{
    /// <summary>
    /// A popup view that a page shows in its popup layout, at the height it asks for.
    /// </summary>
    public interface IPopup
    {
        double CustomHeightRequest { get; }

        PopupLayout PopupLayout { get; set; }
    }
}
