using System;
using System.Collections.Generic;
using MIDALIA.Api.Models.Enumerations;
using MIDALIA.Api.Models.Tags;
using MIDALIA.Api.Models.Tasks;

namespace MIDALIA.Api.Models.Checklists
{
    /// <summary>
    /// A checklist or an audit: the items of a template done once in a work area, their answers,
    /// open fields and, once signed, its signatures.
    /// </summary>
    public class Checklist
    {
        public int Id { get; set; }

        public int TemplateId { get; set; }

        public string Name { get; set; }

        public string Picture { get; set; }

        public int AreaId { get; set; }

        public string CreatedBy { get; set; }

        public DateTime LastChange { get; set; }

        public ScoreTypeEnum ScoreType { get; set; }

        public int MinScore { get; set; }

        public int MaxScore { get; set; }

        public bool IsSignatureRequired { get; set; }

        public bool IsDoubleSignatureRequired { get; set; }

        public List<Tag> Tags { get; set; } = new List<Tag>();

        public List<ChecklistItem> Items { get; set; } = new List<ChecklistItem>();

        public List<OpenField> OpenFields { get; set; } = new List<OpenField>();

        public List<Signature> Signatures { get; set; } = new List<Signature>();

        public DateTime? SignedAt { get; set; }

        /// <summary>
        /// The audit's total score in percent, as the app computed it from the answers.
        /// </summary>
        public int TotalScore { get; set; }
    }

    /// <summary>
    /// One item of a checklist or audit, its answer and the comment on it.
    /// </summary>
    public class ChecklistItem
    {
        public int Id { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public string Picture { get; set; }

        public TaskStatusEnum Status { get; set; }

        public int? Score { get; set; }

        public TaskComment Comment { get; set; }

        public List<Tag> Tags { get; set; } = new List<Tag>();
    }

    /// <summary>
    /// A field of the checklist that the user fills in (batch number, line speed…).
    /// </summary>
    public class OpenField
    {
        public int Id { get; set; }

        public string Name { get; set; }

        public string Value { get; set; }
    }

    public class Signature
    {
        public string SignedBy { get; set; }

        public DateTime SignedAt { get; set; }
    }

    /// <summary>
    /// The answer to one item, with the total score it gives the audit.
    /// </summary>
    public class ChecklistAnswer
    {
        public int ItemId { get; set; }

        public TaskStatusEnum Status { get; set; }

        public int? Score { get; set; }

        public int TotalScore { get; set; }
    }
}
