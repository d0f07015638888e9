/*
 * Holds an integer id and two double values as settable properties.
 */
namespace StudyPlanner.Utils
{
    public class HashObject
    {
        public int id { get; set; }
        public double range { get; set; }
        public double num { get; set; }
    }
}
