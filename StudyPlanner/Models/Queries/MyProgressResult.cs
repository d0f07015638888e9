/*
 * Holds one per-subject row of a progress query, with studied and remaining time in seconds.
 * Ignored properties derive display values from these: a progression from 0 to 1, a rounded-up
 * percentage, and short or HTML-style time strings.
 */
using SQLite;
using System;

namespace StudyPlanner.Models.Queries
{
    public class MyProgressResult
    {
        public string Subject { get; set; }
        /// <summary>
        /// Both values are seconds, and every string property passes them to TimeSpan.FromSeconds.
        /// </summary>
        public int TimeStudied { get; set; }
        public int TimeRemaining { get; set; }
        [Ignore]
        public double Progression
        {
            // Fraction in 0..1, e.g. 1800 studied and 5400 remaining gives 0.25; with both zero
            // the result is 0.
            get { return TimeStudied + TimeRemaining == 0 ? 0 : (double) TimeStudied / (TimeStudied + TimeRemaining); }
        }
        [Ignore]
        public int ProgressFull
        {
            // Math.Ceiling rounds up, so a progression of 0.001 shows 1 and only zero progress
            // shows 0.
            get { return (int) Math.Ceiling((Progression * 100)); }
        }
        [Ignore]
        public string TimeStudiedStr
        {
            get
            {
                var timeSpan = TimeSpan.FromSeconds(TimeStudied);
                if (timeSpan < TimeSpan.FromHours(1))
                {
                    return timeSpan.ToString("mm'm'");
                }
                // Example: 5400 seconds gives 1hr 30m, and 1500 seconds gives 25m. TotalHours is
                // truncated by the cast, so 27 hours shows 27hr.
                return $"{((int)timeSpan.TotalHours)}hr {timeSpan.Minutes}m";
            }
        }
        
        [Ignore]
        public string TimeStudiedStrHtml
        {
            get
            {
                var timeSpan = TimeSpan.FromSeconds(TimeStudied);
                if (timeSpan < TimeSpan.FromHours(1))
                {
                    return timeSpan.ToString("mm' minutes'");
                }
                // Minutes come before hours, split by a break tag. Example: 5400 seconds gives "30
                // minutes </br> 1 hours".
                return $"{timeSpan.Minutes} minutes </br> {(int)timeSpan.TotalHours} hours";
            }
        }
        [Ignore]
        public string TimeRemainingStr
        {
            get
            {
                var timeSpan = TimeSpan.FromSeconds(TimeRemaining);
                if (timeSpan < TimeSpan.FromHours(1))
                {
                    return timeSpan.ToString("mm'm'");
                }
                return $"{((int)timeSpan.TotalHours)}hr {timeSpan.Minutes}m";
            }
        }
        
        [Ignore]
        public string TimeRemainingStrHtml
        {
            get
            {
                var timeSpan = TimeSpan.FromSeconds(TimeRemaining);
                if (timeSpan < TimeSpan.FromHours(1))
                {
                    return timeSpan.ToString("mm' minutes'");
                }
                return $"{timeSpan.Minutes} minutes </br> {(int)timeSpan.TotalHours} hours";
            }
        }
    }
}
