/*
 * A stored subject with its exams and study sessions. Its Priority setter picks the heading styles
 * and the LOW, MEDIUM or HIGH level shown for it. Read-only Ignore properties turn its earliest
 * exam and preferred session length into display text. The data store fills Exams when it loads
 * subjects, and saves and prunes the subject's exams along with it.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using SQLite;
using SQLiteNetExtensions.Attributes;
using StudyPlanner.ViewModels;
using Xamarin.Forms;

namespace StudyPlanner.Models.Entities
{
    /// <summary>
    /// A subject with its exams and sessions; priority sets its display colour and level.
    /// </summary>
    public class Subject : Bindable
    {
        /// <summary>
        /// Left null for a new subject: the data store's Save inserts when Id is null and otherwise
        /// replaces the row with that Id.
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public int? Id { get; set; }
        
        public string Name { get; set; }
        
        /// <summary>
        /// Minutes. 0 means no preference, so the plan generator steps by
        /// Constants.SessionLengthMins instead, and PreferredSessionLengthStr shows "Automatic".
        /// </summary>
        public int PreferredSessionLength { get; set; }

        private double priority;
        public double Priority
        {
            get => priority;
            set
            {
                // The field is stored before the checks. A value above 100 is kept but leaves the
                // styles and level as they were, and a value below 0 counts as low. Example: 50 is
                // not under 33.33 but is under 66.67, so it gets MEDIUM, the warning style and
                // black text.
                priority = value;
                // Thresholds split 0..100 into thirds: under 33.3 low, under 66.7 medium.
                if (priority < 100 / 3f)
                {
                    HeadingStyle = (Style)Application.Current.Resources["IndicationSuccess"];
                    HeadingTextStyle = (Style)Application.Current.Resources["IndicationText"];
                    Level = "LOW";
                }
                else if (priority < 2 * (100 / 3f))
                {
                    HeadingStyle = (Style)Application.Current.Resources["IndicationWarning"];
                    HeadingTextStyle = (Style)Application.Current.Resources["IndicationTextBlack"];
                    Level = "MEDIUM";
                }
                else if (priority <= 100)
                {
                    HeadingStyle = (Style)Application.Current.Resources["IndicationDanger"];
                    HeadingTextStyle = (Style)Application.Current.Resources["IndicationText"];
                    Level = "HIGH";
                }
            }
        }
        
        
        [OneToMany(CascadeOperations = CascadeOperation.All)]
        public ObservableCollection<Exam> Exams { get; set; }
        
        [OneToMany(CascadeOperations = CascadeOperation.All)]
        public ObservableCollection<ExamSession> ExamSessions { get; set; }
        
        [Ignore]
        public Style HeadingStyle
        {
            get => headingStyle; 
            set => SetProperty(ref headingStyle, value);
        }
        
        [Ignore]
        public Style HeadingTextStyle
        {
            get => headingTextStyle; 
            set => SetProperty(ref headingTextStyle, value);
        }
        
        /// <summary>
        /// Not marked Ignore, so the level string is stored as a column.
        /// </summary>
        public string Level
        {
            get => level; 
            set => SetProperty(ref level, value);
        }
        
        /// <summary>
        /// These initialisers also read Application resources, so a Subject cannot be built before
        /// the app loads them.
        /// </summary>
        private Style headingStyle = (Style)Application.Current.Resources["IndicationSuccess"];
        private Style headingTextStyle = (Style)Application.Current.Resources["IndicationText"];
        /// <summary>
        /// These starting values match the LOW branch of Priority, so a new subject at priority 0
        /// already shows as low without the setter running.
        /// </summary>
        private string level = "LOW";
        
        [Ignore]
        public string GetNextExamDateStr
        {
            get
            {
                // Earliest exam overall, including past ones, unlike the next-exam lookup on
                // sessions.
                var dt = Exams.OrderBy(x => x.ExamDateTime).FirstOrDefault();
                if (dt != null)
                {
                    return dt.ExamDateTime.ToString("dd MMMM yyyy");
                }
                return "";
            }
        }
        [Ignore]
        public string GetNextExamTimeStr
        {
            get
            {
                var dt = Exams.OrderBy(x => x.ExamDateTime).FirstOrDefault();
                if (dt != null)
                {
                    // 24-hour time, so afternoon exams are not read as morning ones.
                    return dt.ExamDateTime.ToString("HH:mm");
                }
                return "";
            }
        } 
        [Ignore]
        public DateTime? GetNextExamDate
        {
            get
            {
                var dt = Exams.OrderBy(x => x.ExamDateTime).FirstOrDefault();
                
                if (dt != null)
                {
                    // Only the date part is returned, so the exam's time of day is dropped; null
                    // when the subject has no exams.
                    return dt.ExamDateTime.Date;
                }
                return null;
            }
        } 
        
        [Ignore]
        public string PreferredSessionLengthStr
        {
            get
            {
                TimeSpan timeSpan = TimeSpan.FromMinutes(PreferredSessionLength);
                // Zero minutes means no preference and shows as "Automatic".
                if (timeSpan == TimeSpan.FromMinutes(0))
                {
                    return "Automatic";
                }
                // Example: 45 minutes gives "45m"; 90 minutes is at least an hour, so it gives
                // "1hr 30m" from the hour and minute parts.
                if (timeSpan < TimeSpan.FromHours(1))
                {
                    return timeSpan.ToString("mm'm'");
                }
                return timeSpan.ToString(@"h'hr 'mm'm'");
            }
        }
    }
}
