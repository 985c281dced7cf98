using System.Collections.Generic;
using MIDALIA.Core.Models;

namespace MIDALIA.Core.Interfaces.Utils
{
    /// <summary>
    /// The statuses a list can be filtered by, each with its colour and number of items.
    /// </summary>
    public interface IStatus<T>
    {
        List<StatusModel<T>> GetStatuses();
    }
}
