namespace MIDALIA.Api.Models.Audits
{
    /// <summary>
    /// An audit template of a work area, as the server lists it.
    /// </summary>
    public class AuditTemplate
    {
        public int Id { get; set; }

        public int AreaId { get; set; }

        public string Name { get; set; }

        public string Picture { get; set; }
    }
}
