namespace MIDALIA.Api.Models.Areas
{
    /// <summary>
    /// A work area of the factory, as the server lists it.
    /// </summary>
    public class WorkArea
    {
        public int Id { get; set; }

        public string Name { get; set; }

        public string Picture { get; set; }
    }
}
