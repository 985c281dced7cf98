/*
 * Accordion item whose layout comes from its paired XAML, compiled at build time; it adds no
 * behaviour beyond loading that markup.
 */
using MIDALIA.Api.Models.Tags;
using MIDALIA.Core.Models.Assessments;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MIDALIA.Forms.Controls.ViewCells
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AssessmentSkillInstructionViewCell : Syncfusion.XForms.Accordion.AccordionItem
    {
        public AssessmentSkillInstructionViewCell()
        {
            // Builds the children declared in the XAML, which do not exist until this call
            // returns.
            InitializeComponent();
        }
    }
}
