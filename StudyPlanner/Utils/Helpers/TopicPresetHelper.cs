using System.Collections.Generic;

namespace StudyPlanner.Utils.Helpers
{
    /// <summary>
    /// Preset topics by paper, from the maths presets.
    /// </summary>
    public class TopicPresetHelper
    {
        public static TopicPresetHelper Current { get; } = new TopicPresetHelper();

        /// <summary>
        /// The preset topics of each paper, by the paper's full course name.
        /// </summary>
        public Dictionary<string, string[]> Paper { get; } = new Dictionary<string, string[]>
        {
            { "Higher Maths", MathsPresetHelper.HigherPresets }
        };

        /// <summary>
        /// The Higher topics, and the courses offered as additional maths.
        /// </summary>
        public Dictionary<string, string[]> MathsPresets { get; } = new Dictionary<string, string[]>
        {
            { "Higher", MathsPresetHelper.HigherPresets },
            { "Additional", MathsPresetHelper.MathPresets }
        };
    }
}
