namespace StudyPlanner.Models
{
    /// <summary>
    /// One entry of a study length picker.
    /// </summary>
    public class StudyDuration
    {
        public string Label { get; set; }
        public int Minutes { get; set; }
    }
}
