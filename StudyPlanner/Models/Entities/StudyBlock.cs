/*
 * Describes a block of weekly study time: minutes for each weekday, a tag, and start and end dates
 * stored as "s"-pattern strings. It owns its ExamSession rows with cascading operations. A block
 * flagged IsDefault has no date range: its DateTime getters return emptyDateTime and its setters
 * leave the strings untouched. Ignored computed properties total the weekly minutes and format the
 * dates for display.
 */
using System;
using System.Collections.ObjectModel;
using SQLite;
using SQLiteNetExtensions.Attributes;

namespace StudyPlanner.Models.Entities
{
    public class StudyBlock
    {
        [PrimaryKey, AutoIncrement]
        public int? Id { get; set; }
        public string StartDate { get; set; }
        public string EndDate { get; set; }
        public string Tag { get; set; }
        public bool IsDefault { get; set; }
        /// <summary>
        /// Minutes of study for each weekday. StudyPerWeek sums all seven.
        /// </summary>
        public int MondayStudyLength { get; set; }
        public int TuesdayStudyLength { get; set; }
        public int WednesdayStudyLength { get; set; }
        public int ThursdayStudyLength { get; set; }
        public int FridayStudyLength { get; set; }
        public int SaturdayStudyLength { get; set; }
        public int SundayStudyLength { get; set; }
        
        [OneToMany(CascadeOperations = CascadeOperation.All)]
        public ObservableCollection<ExamSession> ExamSessions { get; set; }
        [Ignore]
        public string StudyPerWeekStr
        {
            get
            {
                int totalLength = MondayStudyLength + TuesdayStudyLength + WednesdayStudyLength +
                                   ThursdayStudyLength + FridayStudyLength + SaturdayStudyLength +
                                   SundayStudyLength;
                // The total is passed as the minutes argument. Example: 150 minutes gives 2hr 30m,
                // and 40 gives 40m. Casting TotalHours keeps long weeks in hours, so 1560 minutes
                // shows 26hr 0m.
                TimeSpan timeSpan = new TimeSpan(0, totalLength,0);
                if (timeSpan < TimeSpan.FromHours(1))
                {
                    return timeSpan.ToString("mm'm'");
                }
                return $"{((int)timeSpan.TotalHours)}hr {timeSpan.Minutes}m";
            }
        }
        [Ignore]
        public int StudyPerWeek
        {
            get
            {
                return (MondayStudyLength + TuesdayStudyLength + WednesdayStudyLength + ThursdayStudyLength +
                        FridayStudyLength + SaturdayStudyLength + SundayStudyLength);
            }
        }
        /// <summary>
        /// Equal to DateTime.MinValue. It is returned for default blocks in place of real dates.
        /// </summary>
        DateTime emptyDateTime = new DateTime(0001, 01,01);

        [Ignore]
        public DateTime StartDateTime
        {
            get
            {
                if(IsDefault){
                    return emptyDateTime;
                }
                if (StartDate == null)
                {
                    // A missing start is set to today and written into StartDate on first read.
                    StartDate = DateTime.Today.ToString("s"); 
                }
                return DateTime.Parse(StartDate);
            }
            set
            {
                if (!IsDefault)
                {
                    StartDate = value.ToString("s");
                }
            }
        }
        [Ignore]
        public DateTime EndDateTime
        {
            get
            {
                if(IsDefault){
                    return emptyDateTime;
                }
                if (EndDate == null)
                {
                    // A missing end is set to ten days after today, so a new block reads as a
                    // ten-day range.
                    EndDate = DateTime.Today.AddDays(10).ToString("s"); 
                }
                return DateTime.Parse(EndDate);
            }
            set
            {
                if (!IsDefault)
                {
                    EndDate = value.ToString("s");
                }
            }
        }
        
        [Ignore]
        public string StartDateStr
        {
            get
            {
                // Reads the raw string, so a default block with no StartDate shows the fallback
                // message rather than emptyDateTime.
                if (DateTime.TryParse(StartDate, out var dt))
                {
                    return dt.ToString("dd MMMM yyyy");
                }
                return "Ops something is wrong...";
            }
        }
        
        [Ignore]
        public string EndDateStr
        {
            get
            {
                if (DateTime.TryParse(EndDate, out var dt))
                {
                    return dt.ToString("dd MMMM yyyy");
                }
                return "Ops something is wrong...";
            }
        }
    }
}
