namespace StudyPlanner.Models
{
    /// <summary>
    /// A subject name and level with the preset topics offered for it.
    /// </summary>
    public class PresetSubject
    {
        public PresetSubject(string name, string level, string[] presets)
        {
            Name = name;
            Level = level;
            Presets = presets;
        }

        public string Name { get; }
        public string Level { get; }
        public string[] Presets { get; }
    }
}
