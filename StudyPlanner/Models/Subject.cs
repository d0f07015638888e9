namespace StudyPlanner.Models
{
    /// <summary>
    /// A subject in the topic editor: its level and the preset topics chosen for it.
    /// </summary>
    public class Subject
    {
        public string Name { get; set; }
        public string Level { get; set; }
        public string[] SelectedTopics { get; set; }
        public string[] AdditionalTopics { get; set; }
    }
}
