namespace StudyPlanner.Models
{
    /// <summary>
    /// One study guide on the Guides page.
    /// </summary>
    public class ResourceMenuItem
    {
        public string Title { get; set; }
        public string Url { get; set; }
    }
}
