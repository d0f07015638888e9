/*
 * Holds one imported subject by name, together with its list of imported exams.
 */
using System.Collections.Generic;

namespace StudyPlanner.Models.Import
{
    public class Subject
    {
        public string subjectName { get; set; }
        public List<Exam> exams { get; set; }
    }
}
