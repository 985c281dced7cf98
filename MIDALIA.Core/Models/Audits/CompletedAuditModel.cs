/*
 * Wraps a signed Checklist for the completed-audit list: the constructor builds a TasksTaskModel
 * per item, a score colour function over the audit's MinScore to MaxScore range, and per-status
 * counts for the pie chart, while the other properties read straight through to the Checklist.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MIDALIA.Api.Models.Checklists;
using MIDALIA.Api.Models.Enumerations;
using MIDALIA.Api.Models.Tags;
using MIDALIA.Core.Helpers;
using MIDALIA.Core.Interfaces.Utils;
using MIDALIA.Core.Models.Tasks;
using Xamarin.Forms;

namespace MIDALIA.Core.Models.Audits
{
    /// <summary>
    /// A signed audit: who signed when, its items with their answers, and its total score.
    /// </summary>
    public class CompletedAuditModel : ICompletedTemplate
    {
        public CompletedAuditModel(Checklist audit)
        {
            Audit = audit;
            Items = audit.Items.Select(i => new TasksTaskModel(i)).ToList();
            ScoreColorCalculator = Helpers.ScoreColorCalculator.Create(audit.MinScore, audit.MaxScore);
            // Three slices, Ok, NotOk and Skipped, each with its colour resource key; items in any
            // other status fall in none of them, and a status with no items still gets a slice
            // counting 0.
            TaskStatuses = new[] { (TaskStatusEnum.Ok, "GreenColor"), (TaskStatusEnum.NotOk, "RedColor"), (TaskStatusEnum.Skipped, "SkippedColor") }
                .Select(s => new TaskStatusCountModel { Color = s.Item2, ItemNumber = audit.Items.Count(i => i.Status == s.Item1) })
                .ToList();
        }

        public Checklist Audit { get; }

        public int Id => Audit.Id;

        public string Name => Audit.Name;

        public Signature Signature => Audit.Signatures.FirstOrDefault();

        public List<Signature> Signatures => Audit.Signatures;

        public List<Tag> Tags => Audit.Tags;

        public bool IsSignatureRequired => Audit.IsSignatureRequired;

        /// <summary>
        /// An audit without SignedAt shows DateTime.MinValue.
        /// </summary>
        public DateTime LocalSignedAt => Audit.SignedAt?.ToLocalTime() ?? DateTime.MinValue;

        public bool IsPieChartVisible => Audit.Items.Count > 0;

        public IEnumerable<TaskStatusCountModel> TaskStatuses { get; }

        public List<TasksTaskModel> Items { get; }

        public Func<int, Color> ScoreColorCalculator { get; }
    }
}
