using System;

namespace StudyPlanner.DifficultyLevels
{
    /// <summary>
    /// Class holding the possible levels of difficulty
    /// </summary>
    public class Levels
    {
        /// <summary>
        /// Enum holding the different levels of difficulty
        /// </summary>
        public enum Level
        {
            /// <summary>
            /// Set as Easij by default
            /// </summary>
            Easij,
            /// <summary>
            /// Only the first member is the default of this enum; inserting a value before it
            /// changes what an unset level means.
            /// </summary>
            Standard,
            Advanced,
            Higher
        }
    }
}
