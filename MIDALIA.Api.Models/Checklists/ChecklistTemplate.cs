namespace MIDALIA.Api.Models.Checklists
{
    /// <summary>
    /// A checklist template of a work area, as the server lists it.
    /// </summary>
    public class ChecklistTemplate
    {
        public int Id { get; set; }

        public int AreaId { get; set; }

        public string Name { get; set; }

        public string Picture { get; set; }
    }
}
