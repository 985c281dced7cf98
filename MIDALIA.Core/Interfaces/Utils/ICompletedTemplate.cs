using System;
using System.Collections.Generic;
using MIDALIA.Api.Models.Checklists;
using MIDALIA.Core.Models.Audits;

namespace MIDALIA.Core.Interfaces.Utils
{
    /// <summary>
    /// A signed checklist or audit as its list row shows it: name, who signed when, and its items'
    /// statuses for the pie chart.
    /// </summary>
    public interface ICompletedTemplate
    {
        string Name { get; }

        Signature Signature { get; }

        DateTime LocalSignedAt { get; }

        bool IsPieChartVisible { get; }

        IEnumerable<TaskStatusCountModel> TaskStatuses { get; }
    }
}
