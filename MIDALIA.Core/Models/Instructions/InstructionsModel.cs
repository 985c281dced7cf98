using MIDALIA.Api.Models.Instructions;

namespace MIDALIA.Core.Models.Instructions
{
    /// <summary>
    /// A work instruction of the area, as its tile and its items page show it.
    /// </summary>
    public class InstructionsModel : WorkInstruction
    {
    }
}
