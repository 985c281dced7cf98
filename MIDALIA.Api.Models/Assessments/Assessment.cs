using System;
using System.Collections.Generic;
using MIDALIA.Api.Models.Checklists;
using MIDALIA.Api.Models.Instructions;
using MIDALIA.Api.Models.Tags;

namespace MIDALIA.Api.Models.Assessments
{
    /// <summary>
    /// An assessment of a person's skills in an area: its skill instructions, each item scored
    /// between MinScore and MaxScore; signed by the assessor and the assessed (CompletedFor), it
    /// is completed.
    /// </summary>
    public class Assessment
    {
        public int Id { get; set; }

        public int AreaId { get; set; }

        public string Name { get; set; }

        public string Assessor { get; set; }

        public string CompletedFor { get; set; }

        public DateTime? CompletedAt { get; set; }

        public int MinScore { get; set; }

        public int MaxScore { get; set; }

        public List<Tag> Tags { get; set; } = new List<Tag>();

        public List<Signature> Signatures { get; set; } = new List<Signature>();

        public List<AssessmentSkillInstruction> SkillInstructions { get; set; } = new List<AssessmentSkillInstruction>();
    }

    public class AssessmentSkillInstruction
    {
        public int Id { get; set; }

        public string Name { get; set; }

        public List<Tag> Tags { get; set; } = new List<Tag>();

        public List<AssessmentInstructionItem> InstructionItems { get; set; } = new List<AssessmentInstructionItem>();
    }

    public class AssessmentInstructionItem : WorkInstructionItem
    {
        public int? Score { get; set; }
    }

    /// <summary>
    /// The score given to an item of an assessment.
    /// </summary>
    public class AssessmentScore
    {
        public int ItemId { get; set; }

        public int Score { get; set; }
    }
}
