/*
 * Persists an exam in SQLite, linked many-to-one to a Subject through SubjectId and owning its
 * ExamSession rows with cascading operations. The date is stored as a string in the sortable "s"
 * form and read back as a DateTime through an ignored property, which also feeds a long display
 * form.
 */
using System;
using System.Collections.ObjectModel;
using SQLite;
using SQLiteNetExtensions.Attributes;

namespace StudyPlanner.Models.Entities
{

    public class Exam
    {
        [PrimaryKey, AutoIncrement]
        public int? Id { get; set; }
        
        [ForeignKey(typeof(Subject))]
        public int? SubjectId { get; set; }
        public string Name { get; set; }
        
        public string ExamDate { get; set; }
        
        [ManyToOne]
        public Subject Subject { get; set; }
        
        [OneToMany(CascadeOperations = CascadeOperation.All)]
        public ObservableCollection<ExamSession> ExamSessions { get; set; }
        [Ignore]
        public DateTime ExamDateTime
        {
            get
            {
                // A missing date is filled with today and written back to ExamDate, so simply
                // reading ExamDateTime changes the stored field.
                if (ExamDate == null)
                {
                    ExamDate = DateTime.Today.ToString("s"); 
                }
                return DateTime.Parse(ExamDate);
            }
            set
            {
                // The "s" pattern gives yyyy-MM-ddTHH:mm:ss, which DateTime.Parse in the getter
                // reads back.
                ExamDate = value.ToString("s");
            }
        }
        [Ignore]
        public string GetNextExamDateStr => ExamDateTime.ToString("dd MMMM yyyy");
    }
}
