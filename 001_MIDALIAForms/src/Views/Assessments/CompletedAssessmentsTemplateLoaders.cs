using MIDALIA.Forms.Controls.ViewCells;

namespace MIDALIA.Forms.Views.Assessments
{
    /// <summary>
    /// Makes the completed assessments' rows: a CompletedAssessmentItemViewCell each. The page
    /// hands it itself and what holds the template.
    /// </summary>
    internal class CompletedAssessmentItemTemplateLoader
    {
        public CompletedAssessmentsPage root;

        public object[] parentValues;

        public object LoadDataTemplate() => new CompletedAssessmentItemViewCell();
    }

    /// <summary>
    /// Makes the accordion items of the selected assessment's skill instructions.
    /// </summary>
    internal class WorkInstructionTemplateLoader
    {
        public CompletedAssessmentsPage root;

        public object[] parentValues;

        public object LoadDataTemplate() => new AssessmentSkillInstructionViewCell();
    }
}
