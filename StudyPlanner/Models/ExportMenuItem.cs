namespace StudyPlanner.Models
{
    /// <summary>
    /// One row of the Export page; id is one of the constants below.
    /// </summary>
    public class ExportMenuItem
    {
        public const int exportHtml = 0;
        public const int exportHtmlProgress = 1;
        public const int exportToCalendar = 2;

        public int id { get; set; }
        public string Title { get; set; }
        public string Icon { get; set; }
        public string Description { get; set; }
    }
}
