namespace MIDALIA.Core.Models.Actions
{
    /// <summary>
    /// One option of a list's dropdown or tab filter: its name, and the id the filter matches by.
    /// </summary>
    public class FilterModel
    {
        public int Id { get; set; }

        public string Name { get; set; }
    }
}
