/*
 * Represents one planned study session for an exam. It is stored in SQLite with foreign keys to
 * its Exam, Subject and StudyBlock, and it also carries display state for binding. Setting
 * StudyLength (minutes) or StudiedTimeLength (seconds) recomputes Progress, TimeRemaining and
 * ProgressBg, which are stored through Bindable's SetProperty. Those setters read
 * Application.Current.Resources, so they need a running Xamarin.Forms application whose resources
 * hold the ProgressBarComplete and ProgressBarActive styles. Ignored properties format dates and
 * lengths for display, and NextExam follows the Subject navigation to its exams.
 */
using System;
using System.Linq;
using SQLite;
using SQLiteNetExtensions.Attributes;
using StudyPlanner.ViewModels;
using Xamarin.Forms;

namespace StudyPlanner.Models.Entities
{
    /**
     * This class represents exam sessions which is a session of time spent working towards an exam
     * This class is used in the store and internally within models
     */
    public class ExamSession : Bindable
    {
        [PrimaryKey, AutoIncrement]
        public int? Id { get; set; }
        
        [ForeignKey(typeof(Exam))]
        public int? ExamId { get; set; }
        
        [ForeignKey(typeof(Subject))]
        public int? SubjectId { get; set; }
        
        [ForeignKey(typeof(StudyBlock))]
        public int? StudyBlockId { get; set; }
        
        /// <summary>
        /// Kept as a date string. IsToday parses it with DateTime.Parse and throws on bad input,
        /// while SessionDateStr uses TryParse and falls back to a message.
        /// </summary>
        public string SessionDate { get; set; }
        
        public string calendarId { get; set; }
        
        /// <summary>
        /// Planned length in minutes. StudiedTimeLength counts seconds, hence the factor of 60 in
        /// the progress ratio.
        /// </summary>
        private int studyLength;

        public int StudyLength
        {
            get { return studyLength; }
            set
            {
                studyLength = value;
                // Example: 30 planned minutes with 900 seconds studied gives 900 / 1800 = 0.5.
                // With StudyLength 0 the float division does not throw: it gives infinity, which
                // counts as complete, or NaN for 0/0, which fails the >= 1 test.
                Progress = (float)studiedTimeLength / (StudyLength*60);
                if (Progress >= 1)
                {
                    TimeRemaining = $"Completed";
                }
                else
                {
                    // Example: 30 minutes planned with 600 seconds studied shows "Time Remaining:
                    // 00:20:00".
                    TimeRemaining = $"Time Remaining: {(TimeSpan.FromMinutes(StudyLength) - TimeSpan.FromSeconds(studiedTimeLength)):hh':'mm':'ss}";
                }  
            
                if (Progress >= 1)
                {
                    // The style is looked up in the application resource dictionary on every set,
                    // and is cast to Style.
                    ProgressBg = (Style)Application.Current.Resources["ProgressBarComplete"];
                }
                else
                {
                    ProgressBg = (Style)Application.Current.Resources["ProgressBarActive"];
                }
            }
        }
        /// <summary>
        /// Seconds already studied. Its setter repeats the StudyLength computation, so the display
        /// state is correct whichever of the two values changes last.
        /// </summary>
        private int studiedTimeLength;

        public int StudiedTimeLength
        {
            get { return studiedTimeLength; }
            set
            {
                studiedTimeLength = value;
                Progress = (float)studiedTimeLength / (StudyLength*60);
                if (Progress >= 1)
                {
                    TimeRemaining = $"Completed";
                }
                else
                {
                    TimeRemaining = $"Time Remaining: {(TimeSpan.FromMinutes(StudyLength) - TimeSpan.FromSeconds(studiedTimeLength)):hh':'mm':'ss}";
                }  
            
                if (Progress >= 1)
                {
                    ProgressBg = (Style)Application.Current.Resources["ProgressBarComplete"];
                }
                else
                {
                    ProgressBg = (Style)Application.Current.Resources["ProgressBarActive"];
                }   
            }
        }

        
        [ManyToOne]
        public StudyBlock StudyBlock { get; set; }
        [ManyToOne]
        public Exam Exam { get; set; }
        [ManyToOne]
        public Subject Subject { get; set; }
        
        /// <summary>
        /// Ignored members get no SQLite column, so these flags, the exam list and the progress
        /// fields below exist only in memory.
        /// </summary>
        [Ignore]
        public bool IsExamDay { get; set; }
        [Ignore]
        public System.Collections.Generic.List<Exam> ExamDayExams { get; set; }
        [Ignore]
        public bool IsUsedToCreatePlan { get; set; }
        
        private double progress;

        /// <summary>
        /// Percentage form of Progress, e.g. 0.5 gives 50. It is computed on each read.
        /// </summary>
        [Ignore]
        public double ProgressFull => Progress * 100;
        [Ignore]
        public double Progress
        {
            get => progress;
            set => SetProperty(ref progress, value);
        }
        
        private string timeRemaining;

        [Ignore]
        public string TimeRemaining
        {
            get => timeRemaining;
            set => SetProperty(ref timeRemaining, value);
        }
        private Style progressBg;

        [Ignore]
        public Style ProgressBg
        {
            get => progressBg;
            set => SetProperty(ref progressBg, value);
        }

        public ExamSession()
        {
            
        }

        /// <summary>
        /// Copies the stored columns and the three navigation references, which are shared with the
        /// source rather than cloned. The ignored flags and ExamDayExams are left at their
        /// defaults.
        /// </summary>
        public ExamSession(ExamSession session)
        {
            Id = session.Id;
            ExamId = session.ExamId;
            SubjectId = session.SubjectId;
            StudyBlockId = session.StudyBlockId;
            SessionDate = session.SessionDate;
            calendarId = session.calendarId;
            
            // StudyLength is set first. The StudiedTimeLength setter then recomputes progress with
            // both values in place.
            StudyLength = session.StudyLength;
            StudiedTimeLength = session.StudiedTimeLength;
            
            Subject = session.Subject;
            Exam = session.Exam;
            StudyBlock = session.StudyBlock;
        }
        
        [Ignore]
        public bool IsToday
        {
            get
            {
                if (DateTime.Today == DateTime.Parse(SessionDate).Date)
                {
                    return true;
                }

                return false;
            }
        }

        [Ignore]
        public string SessionDateStr
        {
            get
            {
                if (DateTime.TryParse(SessionDate, out var dt))
                {
                    return dt.ToString("dd MMMM yyyy");
                }
                return "Ops something is wrong...";
            }
        }
        
        [Ignore]
        public string StudyLengthStr
        {
            get
            {
                TimeSpan timeSpan = TimeSpan.FromMinutes(StudyLength);
                // Example: 45 minutes gives 45m, and 90 minutes gives 1hr 30m.
                if (timeSpan < TimeSpan.FromHours(1))
                {
                    return timeSpan.ToString("mm'm'");
                }
                return timeSpan.ToString(@"h'hr 'mm'm'");
            }
        }
        
        [Ignore]
        public string StudyLengthStrHtml
        {
            get
            {
                TimeSpan timeSpan = TimeSpan.FromMinutes(StudyLength);
                if (timeSpan < TimeSpan.FromHours(1))
                {
                    return timeSpan.ToString("mm'm'");
                }
                return timeSpan.ToString(@"h'hr 'mm'm'");
            }
        }

        [Ignore]
        public string NextExam
        {
            get
            {
                // Picks the subject's earliest exam dated today or later, or returns an empty
                // string when none qualifies. Subject must be loaded, since a null Subject throws
                // here.
                var nextExam = Subject.Exams.Where(item => item.ExamDateTime.Date >= DateTime.Today).OrderBy(item => item.ExamDateTime).FirstOrDefault();
                if (nextExam != null)
                {
                    return nextExam.Name;
                }

                return "";
            }
        }
    }
}
