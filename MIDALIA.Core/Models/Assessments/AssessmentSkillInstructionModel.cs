using System.Collections.Generic;
using System.Linq;
using MIDALIA.Api.Models.Tags;

namespace MIDALIA.Core.Models.Assessments
{
    /// <summary>
    /// A skill instruction of an assessment: its items and the average of their scores.
    /// </summary>
    public class AssessmentSkillInstructionModel
    {
        public int Id { get; set; }

        public string Name { get; set; }

        public List<Tag> Tags { get; set; } = new List<Tag>();

        public List<BasicAssessmentInstructionItemModel> InstructionItems { get; set; } = new List<BasicAssessmentInstructionItemModel>();

        public double AvarageScore => AssessmentsModel.Average(InstructionItems);
    }
}
