namespace MIDALIA.Core.Models.Audits
{
    /// <summary>
    /// An audit template as the template tiles show it.
    /// </summary>
    public class AuditTemplateModel
    {
        public int Id { get; set; }

        public string Name { get; set; }

        public string Picture { get; set; }
    }
}
