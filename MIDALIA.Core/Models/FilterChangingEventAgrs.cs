using System;

namespace MIDALIA.Core.Models
{
    /// <summary>
    /// Raised before a CustomDataSource refreshes; PreserveScroll asks the list to keep its scroll
    /// position.
    /// </summary>
    public class FilterChangingEventAgrs : EventArgs
    {
        public bool PreserveScroll { get; set; }
    }
}
