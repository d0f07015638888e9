/*
 * Holds one imported exam: a name and a date kept as an unparsed string.
 */
namespace StudyPlanner.Models.Import
{
    public class Exam
    {
        public string examName { get; set; }
        public string date { get; set; }
    }
}
