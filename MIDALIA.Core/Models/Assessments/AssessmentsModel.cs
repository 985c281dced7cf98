using System;
using System.Collections.Generic;
using System.Linq;
using MIDALIA.Api.Models.Checklists;
using MIDALIA.Api.Models.Tags;

namespace MIDALIA.Core.Models.Assessments
{
    /// <summary>
    /// An assessment of the area, as the assessment pages and the completed list show it.
    /// </summary>
    public class AssessmentsModel
    {
        public int Id { get; set; }

        public string Name { get; set; }

        public string Assessor { get; set; }

        public string CompletedFor { get; set; }

        public DateTime? CompletedAt { get; set; }

        public DateTime LocalCompletedAt => CompletedAt?.ToLocalTime() ?? default;

        public int MinScore { get; set; }

        public int MaxScore { get; set; }

        public List<Tag> Tags { get; set; } = new List<Tag>();

        public List<Signature> Signatures { get; set; } = new List<Signature>();

        public List<AssessmentSkillInstructionModel> SkillInstructions { get; set; } = new List<AssessmentSkillInstructionModel>();

        public double AvarageScore => Average(SkillInstructions.SelectMany(s => s.InstructionItems));

        /// <summary>
        /// The average score of the scored items; 0 while none is scored.
        /// </summary>
        public static double Average(IEnumerable<BasicAssessmentInstructionItemModel> items)
        {
            var scores = items.Where(i => i.Score.HasValue).Select(i => i.Score.Value).ToList();
            return scores.Count == 0 ? 0 : scores.Average();
        }
    }
}
