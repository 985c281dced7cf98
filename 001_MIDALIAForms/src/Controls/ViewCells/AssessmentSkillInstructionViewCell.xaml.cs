using MIDALIA.Api.Models.Tags;
using MIDALIA.Api.Models.WorkInstructions.Base;
using MIDALIA.Core.Models.Assessments;
using MIDALIA.Core.Models.WorkInstruction;
using MIDALIA.Core.Utils.Converters;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MIDALIA.Forms.Controls.ViewCells
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AssessmentSkillInstructionViewCell : Syncfusion.XForms.Accordion.AccordionItem
    {
        public AssessmentSkillInstructionViewCell()
        {
            // The XAML is compiled, so its bindings are checked against
            // AssessmentSkillInstructionModel.
            InitializeComponent();
        }
    }
}
