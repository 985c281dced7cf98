namespace MIDALIA.Api.Models.Reporting
{
    /// <summary>
    /// The figures of one task template of an area: its tasks by status and the actions taken on
    /// them.
    /// </summary>
    public class TaskTemplateReport
    {
        public string Name { get; set; }

        public int Ok { get; set; }

        public int NotOk { get; set; }

        public int Skipped { get; set; }

        public int Todo { get; set; }

        public int ActionCount { get; set; }

        public int ActionDoneCount { get; set; }
    }
}
