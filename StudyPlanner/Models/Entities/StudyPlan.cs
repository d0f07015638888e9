/*
 * Stores a plan row with two fingerprint strings, one for study blocks and one for subjects.
 */
using SQLite;

namespace StudyPlanner.Models.Entities
{
    public class StudyPlan
    {
        [PrimaryKey, AutoIncrement]
        public int? Id { get; set; }
        public string studyBlocksFingerprint { get; set; }
        public string subjectsFingerprint { get; set; }
    }
}
