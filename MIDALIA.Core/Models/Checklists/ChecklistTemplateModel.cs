namespace MIDALIA.Core.Models.Checklists
{
    /// <summary>
    /// A checklist template as the template tiles show it.
    /// </summary>
    public class ChecklistTemplateModel
    {
        public int Id { get; set; }

        public string Name { get; set; }

        public string Picture { get; set; }

        public bool HasIncompleteChecklists { get; set; }
    }
}
